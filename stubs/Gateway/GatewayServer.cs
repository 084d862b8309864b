// Stand-in for the payment gateway, a billing service that can't be had here. It is not a copy of
// the real gateway: a small HTTP server on 127.0.0.1 that answers AIM form posts with a delimited
// reply and ARB XML posts with an XML reply, each computed from the request by the rules written
// in the README. Transactions and subscriptions are kept in memory for the life of the server.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml;

namespace GatewayStub
{
    public class GatewayServer : IDisposable
    {
        const string ArbNamespace = "AnetApi/xml/v1/schema/AnetApiSchema.xsd";

        // Reply fields 13 to 31 echo these request fields, in this order.
        static readonly string[] EchoedFields = {
            "x_first_name", "x_last_name", "x_company", "x_address", "x_city", "x_state", "x_zip",
            "x_country", "x_phone", "x_fax", "x_email", "x_ship_to_first_name", "x_ship_to_last_name",
            "x_ship_to_company", "x_ship_to_address", "x_ship_to_city", "x_ship_to_state",
            "x_ship_to_zip", "x_ship_to_country" };

        class Transaction
        {
            public string Type;
            public string Amount;
            public bool Captured;
            public bool Voided;
        }

        readonly HttpListener listener = new HttpListener();
        readonly string hashKey;
        readonly object gate = new object();
        readonly Dictionary<string, Transaction> transactions = new Dictionary<string, Transaction>();
        readonly Dictionary<string, bool> subscriptionCancelled = new Dictionary<string, bool>();
        int nextTransactionId = 40000001;
        int nextSubscriptionId = 700001;

        public GatewayServer(int port, string hashKey)
        {
            this.hashKey = hashKey;
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
        }

        public string Url { get; private set; }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                string body;
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }

                bool isXml = body.TrimStart().StartsWith("<");
                string reply;
                lock (gate)
                {
                    reply = isXml ? Arb(body) : Aim(ParseForm(body));
                }

                byte[] bytes = Encoding.UTF8.GetBytes(reply);
                context.Response.ContentType = isXml ? "text/xml; charset=utf-8" : "text/plain; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        // Fields that may be given more than once; each keeps its first value here.
        static readonly string[] RepeatableFields = { "x_line_item", "x_tax", "x_freight", "x_duty" };

        // Any other field given twice comes back under the name "repeated".
        static Dictionary<string, string> ParseForm(string body)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (string pair in body.Split('&'))
            {
                int equals = pair.IndexOf('=');
                if (equals > 0)
                {
                    string name = pair.Substring(0, equals);
                    if (!form.ContainsKey(name))
                    {
                        form[name] = Uri.UnescapeDataString(pair.Substring(equals + 1).Replace('+', ' '));
                    }
                    else if (Array.IndexOf(RepeatableFields, name) < 0)
                    {
                        form["repeated"] = name;
                    }
                }
            }
            return form;
        }

        static string Field(Dictionary<string, string> form, string name)
        {
            string value;
            return form.TryGetValue(name, out value) ? value : "";
        }

        // ---- AIM ----

        string Aim(Dictionary<string, string> form)
        {
            string type = Field(form, "x_type");
            if (type == "")
            {
                type = "AUTH_CAPTURE";
            }
            string method = Field(form, "x_method") == "ECHECK" ? "ECHECK" : "CC";

            string[] f = new string[40];
            for (int i = 0; i < f.Length; i++)
            {
                f[i] = "";
            }
            f[1] = "1";
            f[5] = "P";
            f[6] = "0";
            f[9] = Field(form, "x_amount");

            string[] reason;
            // Any non-empty login and key are accepted here. The gateway this imitates checks them
            // against a merchant account.
            if (Field(form, "x_login") == "" || Field(form, "x_tran_key") == "")
            {
                reason = Error("13", "The merchant login ID or password is invalid or the account is inactive.");
            }
            else if (form.ContainsKey("repeated"))
            {
                reason = Error("3", "The field " + form["repeated"] + " was given more than once.");
            }
            else if (type == "AUTH_CAPTURE" || type == "AUTH_ONLY" || type == "CAPTURE_ONLY")
            {
                reason = Charge(form, type, method, f);
            }
            else if (type == "PRIOR_AUTH_CAPTURE" || type == "VOID" || type == "CREDIT")
            {
                reason = FollowUp(form, type, f);
            }
            else
            {
                reason = Error("3", "The transaction type is invalid.");
            }

            f[0] = reason[0];
            f[2] = reason[1];
            f[3] = reason[2];
            f[7] = Field(form, "x_invoice_num");
            f[8] = Field(form, "x_description");
            f[10] = method;
            f[11] = type;
            f[12] = Field(form, "x_cust_id");
            for (int i = 0; i < EchoedFields.Length; i++)
            {
                f[13 + i] = Field(form, EchoedFields[i]);
            }
            f[32] = AmountPart(Field(form, "x_tax"));
            f[33] = AmountPart(Field(form, "x_duty"));
            f[34] = AmountPart(Field(form, "x_freight"));
            f[35] = Field(form, "x_tax_exempt");
            f[36] = Field(form, "x_po_num");
            f[37] = Md5(hashKey + Field(form, "x_login") + f[6] + f[9]);

            // Echoed fields go back as they came: the client escapes what it wants read back.
            string delimiter = Field(form, "x_delim_char") == "" ? "," : Field(form, "x_delim_char");
            string encapsulator = Field(form, "x_encap_char") == "" ? "|" : Field(form, "x_encap_char");
            StringBuilder reply = new StringBuilder();
            for (int i = 0; i < f.Length; i++)
            {
                reply.Append(i == 0 ? "" : delimiter).Append(encapsulator).Append(f[i]).Append(encapsulator);
            }
            return reply.ToString();
        }

        static string[] Approved()
        {
            return new[] { "1", "1", "This transaction has been approved." };
        }

        static string[] Error(string reasonCode, string reasonText)
        {
            return new[] { "3", reasonCode, reasonText };
        }

        string[] Charge(Dictionary<string, string> form, string type, string method, string[] f)
        {
            decimal amount;
            bool swiped = Field(form, "x_track1") != "" || Field(form, "x_track2") != "";

            if (!decimal.TryParse(f[9], NumberStyles.Number, CultureInfo.InvariantCulture, out amount) || amount <= 0)
                return Error("5", "A valid amount is required.");
            if (method == "ECHECK" && Field(form, "x_bank_aba_code").Length != 9)
                return Error("9", "The ABA code is invalid.");
            if (method == "ECHECK" && Field(form, "x_bank_acct_num") == "")
                return Error("10", "The account number is invalid.");
            // Only the presence of a card number or track data is checked here. The gateway this
            // imitates also refuses card numbers that are not valid card numbers.
            if (method == "CC" && !swiped && Field(form, "x_card_num") == "")
                return Error("6", "The credit card number is invalid.");
            if (method == "CC" && !swiped && Field(form, "x_exp_date") == "")
                return Error("7", "The credit card expiration date is invalid.");
            if (type == "CAPTURE_ONLY" && Field(form, "x_auth_code") == "")
                return Error("17", "An authorization code is required.");
            if (method == "CC" && Field(form, "x_card_num").EndsWith("0002"))
                return new[] { "2", "2", "This transaction has been declined." };

            f[6] = (nextTransactionId++).ToString(CultureInfo.InvariantCulture);
            f[4] = type == "CAPTURE_ONLY" ? Field(form, "x_auth_code") : "A" + f[6].Substring(f[6].Length - 5);
            f[5] = method == "CC" ? "Y" : "P";
            transactions[f[6]] = new Transaction { Type = type, Amount = f[9], Captured = type != "AUTH_ONLY" };
            return Approved();
        }

        string[] FollowUp(Dictionary<string, string> form, string type, string[] f)
        {
            Transaction original;
            if (!transactions.TryGetValue(Field(form, "x_trans_id"), out original))
                return Error("16", "The transaction cannot be found.");
            if (original.Voided)
                return Error("16", "The transaction has been voided.");

            if (f[9] == "")
            {
                f[9] = original.Amount;
            }
            f[6] = Field(form, "x_trans_id");

            if (type == "PRIOR_AUTH_CAPTURE")
            {
                if (original.Type != "AUTH_ONLY" || original.Captured)
                    return Error("47", "The transaction is not an authorization that can be captured.");
                original.Captured = true;
            }
            else if (type == "VOID")
            {
                original.Voided = true;
            }
            else
            {
                if (!original.Captured || original.Type == "CREDIT")
                    return Error("54", "The referenced transaction does not meet the criteria for issuing a credit.");
                f[6] = (nextTransactionId++).ToString(CultureInfo.InvariantCulture);
                transactions[f[6]] = new Transaction { Type = type, Amount = f[9], Captured = true };
            }
            return Approved();
        }

        // Tax, freight and duty come as name<|>description<|>amount, or as the bare amount.
        static string AmountPart(string value)
        {
            int last = value.LastIndexOf("<|>", StringComparison.Ordinal);
            return last < 0 ? value : value.Substring(last + 3);
        }

        static string Md5(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
                return BitConverter.ToString(hash).Replace("-", "");
            }
        }

        // ---- ARB ----

        string Arb(string body)
        {
            XmlDocument request = new XmlDocument();
            try
            {
                request.LoadXml(body);
            }
            catch (XmlException)
            {
                return ArbReply("ErrorResponse", "", "E00003", "The request is not well-formed XML.", null);
            }

            XmlElement root = request.DocumentElement;
            string kind = root.LocalName;
            string refId = Text(root, "refId");
            if (root.NamespaceURI != ArbNamespace || (kind != "ARBCreateSubscriptionRequest"
                && kind != "ARBUpdateSubscriptionRequest" && kind != "ARBCancelSubscriptionRequest"))
                return ArbReply("ErrorResponse", refId, "E00045", "The root node does not name a subscription request in the schema namespace.", null);

            string reply = kind.Substring(0, kind.Length - "Request".Length) + "Response";
            // As in the AIM path, any non-empty name and transaction key pass here. The service
            // this imitates checks them against a merchant account.
            if (Text(root, "merchantAuthentication/name") == "" || Text(root, "merchantAuthentication/transactionKey") == "")
                return ArbReply(reply, refId, "E00007", "User authentication failed due to invalid authentication values.", null);

            if (kind == "ARBCreateSubscriptionRequest")
            {
                foreach (string path in new[] { "subscription/paymentSchedule/interval/length",
                    "subscription/paymentSchedule/interval/unit", "subscription/paymentSchedule/startDate",
                    "subscription/paymentSchedule/totalOccurrences", "subscription/amount" })
                {
                    if (Text(root, path) == "")
                        return ArbReply(reply, refId, "E00013", "The element " + path + " is required.", null);
                }
                bool card = Text(root, "subscription/payment/creditCard/cardNumber") != ""
                    && Text(root, "subscription/payment/creditCard/expirationDate") != "";
                bool bank = Text(root, "subscription/payment/bankAccount/routingNumber") != ""
                    && Text(root, "subscription/payment/bankAccount/accountNumber") != "";
                if (!card && !bank)
                    return ArbReply(reply, refId, "E00013", "A credit card or a bank account is required.", null);

                string id = (nextSubscriptionId++).ToString(CultureInfo.InvariantCulture);
                subscriptionCancelled[id] = false;
                return ArbReply(reply, refId, "I00001", "Successful.", id);
            }

            string subscriptionId = Text(root, "subscriptionId");
            bool cancelled;
            if (!subscriptionCancelled.TryGetValue(subscriptionId, out cancelled))
                return ArbReply(reply, refId, "E00035", "The subscription cannot be found.", null);
            if (cancelled)
                return ArbReply(reply, refId, "E00037", "The subscription has been cancelled.", null);

            if (kind == "ARBCancelSubscriptionRequest")
            {
                subscriptionCancelled[subscriptionId] = true;
            }
            return ArbReply(reply, refId, "I00001", "Successful.", null);
        }

        // The text of the element at a path of local names below node; "" when there is none.
        static string Text(XmlNode node, string path)
        {
            foreach (string name in path.Split('/'))
            {
                XmlNode next = null;
                foreach (XmlNode child in node.ChildNodes)
                {
                    if (child.LocalName == name)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return "";
                }
                node = next;
            }
            return node.InnerText;
        }

        // A code starting with I is a success (resultCode Ok), any other an error.
        static string ArbReply(string rootName, string refId, string code, string text, string subscriptionId)
        {
            XmlDocument reply = new XmlDocument();
            XmlElement root = (XmlElement)reply.AppendChild(reply.CreateElement(rootName, ArbNamespace));
            if (refId != "")
            {
                Append(root, "refId", refId);
            }
            XmlElement messages = Append(root, "messages", null);
            Append(messages, "resultCode", code.StartsWith("I") ? "Ok" : "Error");
            XmlElement message = Append(messages, "message", null);
            Append(message, "code", code);
            Append(message, "text", text);
            if (subscriptionId != null)
            {
                Append(root, "subscriptionId", subscriptionId);
            }
            return reply.OuterXml;
        }

        static XmlElement Append(XmlElement parent, string name, string text)
        {
            XmlElement element = parent.OwnerDocument.CreateElement(name, ArbNamespace);
            if (text != null)
            {
                element.InnerText = text;
            }
            parent.AppendChild(element);
            return element;
        }
    }
}
