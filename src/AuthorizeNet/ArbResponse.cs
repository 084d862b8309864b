/*
 * Turns the gateway's XML reply into the library's response object. The constructor stores the
 * text and parses it straight away, so every property is final once the object exists.
 * ParseResponse walks the root's direct children and hands the messages element to ParseMessages.
 * ParseMessages reads the resultCode and each message, with ChildText fetching a message's code
 * and text. No field changes after construction, and Parent keeps the request that produced the
 * reply.
 */
using System.Collections.Generic;
using System.Xml;

using BraneLia.BillIt.Common;

namespace BraneLia.BillIt.AuthorizeNet
{
    /// <summary>
    /// The reply to an ARB request, an ErrorResponse or the request's own response element. The
    /// resultCode gives Result, each message goes into Messages with the first as ReasonCode and
    /// ReasonText, and refId and subscriptionId go into Values; a new subscription's id is also
    /// the TransactionId.
    /// </summary>
    internal class ArbResponse : IBillingResponse
    {
        ArbRequestBase parent;
        string responseText;
        Dictionary<string, object> values = new Dictionary<string, object>();
        List<KeyValuePair<string, string>> messages = new List<KeyValuePair<string, string>>();
        bool errorsOccurred = false;
        /// <summary>
        /// Stays Unknown when the reply has no resultCode, or one other than Error or Ok.
        /// </summary>
        ResultValue result = ResultValue.Unknown;
        /// <summary>
        /// These start empty rather than null, so a reply with no message or no subscriptionId
        /// reads as empty strings.
        /// </summary>
        string reasonCode = string.Empty;
        string reasonText = string.Empty;
        string transactionId = string.Empty;

        internal ArbResponse(ArbRequestBase parent, string responseText)
        {
            this.parent = parent;
            this.responseText = responseText;

            // LoadXml throws XmlException on text that is not XML, so a malformed reply makes this
            // constructor, and Submit, throw.
            ParseResponse();
        }

        public IBillingRequest Parent { get { return parent; } }

        public bool ErrorsOccurred { get { return errorsOccurred; } }

        public ResultValue Result { get { return result; } }

        public string ReasonCode { get { return reasonCode; } }

        public string ReasonText { get { return reasonText; } }

        /// <summary>
        /// ARB replies carry no approval code.
        /// </summary>
        public string ApprovalCode { get { return string.Empty; } }

        public string TransactionId { get { return transactionId; } }

        public Dictionary<string, object> Values { get { return values; } }

        public List<KeyValuePair<string, string>> Messages { get { return messages; } }

        public string ResponseText { get { return responseText; } }

        /// <summary>
        /// ARB replies carry no hash.
        /// </summary>
        public HashResult ValidateHash(HashType hashType, string hashKey)
        {
            return HashResult.NotSupported;
        }

        /// <summary>
        /// Elements are matched by local name, whatever namespace the reply uses.
        /// </summary>
        void ParseResponse()
        {
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(responseText);

            // Only the root's direct children are read; a refId or subscriptionId nested deeper is
            // not picked up.
            foreach (XmlNode node in xml.DocumentElement.ChildNodes)
            {
                switch (node.LocalName)
                {
                    case ArbResponseValues.refId:
                    case ArbResponseValues.subscriptionId:
                        // Assignment through the indexer, so a repeated element keeps its last
                        // text instead of throwing.
                        values[node.LocalName] = node.InnerText;
                        break;
                    case ArbResponseValues.messages:
                        ParseMessages(node);
                        break;
                }
            }

            // Example: a reply whose subscriptionId is 100 gives TransactionId "100". A reply
            // without one leaves TransactionId empty.
            if (values.ContainsKey(ArbResponseValues.subscriptionId))
            {
                transactionId = (string)values[ArbResponseValues.subscriptionId];
            }
        }

        void ParseMessages(XmlNode messagesNode)
        {
            foreach (XmlNode node in messagesNode.ChildNodes)
            {
                if (node.LocalName == ArbResponseValues.resultCode)
                {
                    // The match is exact and case-sensitive. "Error" gives ErrorsOccurred true and
                    // Result Error, and "Ok" gives Success. Anything else, such as "OK", gives
                    // Unknown with ErrorsOccurred false.
                    errorsOccurred = (node.InnerText == "Error");
                    result = errorsOccurred ? ResultValue.Error
                        : (node.InnerText == "Ok" ? ResultValue.Success : ResultValue.Unknown);
                }
                else if (node.LocalName == ArbResponseValues.message)
                {
                    string code = ChildText(node, ArbResponseValues.code);
                    string text = ChildText(node, ArbResponseValues.text);

                    // Only the first message sets ReasonCode and ReasonText. With messages E1 then
                    // E2, ReasonCode is E1 while Messages holds both, in reply order.
                    if (messages.Count == 0)
                    {
                        reasonCode = code;
                        reasonText = text;
                    }

                    messages.Add(new KeyValuePair<string, string>(code, text));
                }
            }
        }

        static string ChildText(XmlNode node, string localName)
        {
            // Returns the first matching child's text, or empty when none matches. A message
            // missing its code or text is still added, with an empty string in its place.
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.LocalName == localName)
                {
                    return child.InnerText;
                }
            }

            return string.Empty;
        }
    }
}
