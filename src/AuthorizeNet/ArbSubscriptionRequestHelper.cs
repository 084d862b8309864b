using System.Xml;

using BraneLia.BillIt.Common;

namespace BraneLia.BillIt.AuthorizeNet
{
    /// <summary>
    /// Builds the subscription part of ARB requests: the shared value schema, the enum-to-text maps
    /// and the nested XML elements, each emitted only when it holds a value.
    /// </summary>
    internal class ArbSubscriptionRequestHelper
    {
        /// <summary>
        /// Shared by all instances and built lazily on first use through TextMaps.
        /// </summary>
        private static EnumTextMaps textMaps;
        /// <summary>
        /// Set only for the duration of EmitSubscriptionNodes so the Emit methods can reach the
        /// request's document and values; null otherwise.
        /// </summary>
        private XmlRequestBase xmlHelper;

        internal ArbSubscriptionRequestHelper()
        {
            xmlHelper = null;
        }

        /// <summary>
        /// Builds the maps on first read. The null check is not locked, so two threads reading it
        /// together could each build a map.
        /// </summary>
        internal static EnumTextMaps TextMaps
        {
            get
            {
                if (textMaps == null)
                {
                    CreateEnumTextMaps();
                }

                return textMaps;
            }
        }

        /// <summary>
        /// Returns the gateway text for an enum value, or an empty string when the id or the value
        /// has no mapping. For example, SubscriptionIntervalUnit with the int of Months gives
        /// "months".
        /// </summary>
        internal string GetXmlTextForEnumValue(RequestValueId id, int enumValue)
        {
            string result = string.Empty;
            EnumTextMaps maps = TextMaps;
            if (maps != null)
            {
                if (maps.ContainsKey(id))
                {
                    EnumTextValues enumTextValues = maps[id];
                    if (enumTextValues != null)
                    {
                        if (enumTextValues.ContainsKey(enumValue))
                        {
                            result = enumTextValues[enumValue];
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Only the four enum-typed request values get maps. Any other EnumValue id would map to an
        /// empty string.
        /// </summary>
        internal static void CreateEnumTextMaps()
        {
            // The guard keeps a second call from replacing maps that already exist. The maps are
            // shared only once they are full.
            if (textMaps == null)
            {
                EnumTextMaps maps = new EnumTextMaps();

                EnumTextValues enumTextValues1 = new EnumTextValues();
                enumTextValues1.Add((int)SubscriptionIntervalUnit.Days, "days");
                enumTextValues1.Add((int)SubscriptionIntervalUnit.Months, "months");
                maps.Add(RequestValueId.SubscriptionIntervalUnit, enumTextValues1);

                EnumTextValues enumTextValues2 = new EnumTextValues();
                enumTextValues2.Add((int)BankAccountType.BusinessChecking, "businessChecking");
                enumTextValues2.Add((int)BankAccountType.Checking, "checking");
                enumTextValues2.Add((int)BankAccountType.Savings, "savings");
                maps.Add(RequestValueId.BankAccountType, enumTextValues2);

                EnumTextValues enumTextValues3 = new EnumTextValues();
                enumTextValues3.Add((int)ECheckType.CCD, "CCD");
                enumTextValues3.Add((int)ECheckType.PPD, "PPD");
                enumTextValues3.Add((int)ECheckType.WEB, "WEB");
                maps.Add(RequestValueId.ECheckType, enumTextValues3);

                EnumTextValues enumTextValues4 = new EnumTextValues();
                enumTextValues4.Add((int)CustomerType.Business, "business");
                enumTextValues4.Add((int)CustomerType.Individual, "individual");
                maps.Add(RequestValueId.CustomerType, enumTextValues4);
                textMaps = maps;
            }
        }

        /// <summary>
        /// Maps each request value to its XML element name and data type. Several names repeat
        /// ("name", "state", "firstName"), so the id tells the values apart, and the emitting
        /// parent element decides where each name appears.
        /// </summary>
        internal static RequestValueDescriptors CreateSubscriptionSchema()
        {
            RequestValueDescriptors schema = new RequestValueDescriptors();

            // MerchantId and SubscriptionName share the element name "name". They stay distinct
            // because they are written under different parents.
            schema.Add(RequestValueId.MerchantId, new RequestValueDescriptor(RequestValueId.MerchantId, "name"));
            schema.Add(RequestValueId.TransactionKey, new RequestValueDescriptor(RequestValueId.TransactionKey, "transactionKey"));
            schema.Add(RequestValueId.SubscriptionReferenceId, new RequestValueDescriptor(RequestValueId.SubscriptionReferenceId, "refId"));
            schema.Add(RequestValueId.SubscriptionName, new RequestValueDescriptor(RequestValueId.SubscriptionName, "name"));
            schema.Add(RequestValueId.SubscriptionIntervalLength, new RequestValueDescriptor(RequestValueId.SubscriptionIntervalLength, "length", RequestValueDataType.IntValue));
            schema.Add(RequestValueId.SubscriptionIntervalUnit, new RequestValueDescriptor(RequestValueId.SubscriptionIntervalUnit, "unit", RequestValueDataType.EnumValue));
            schema.Add(RequestValueId.SubscriptionStartDate, new RequestValueDescriptor(RequestValueId.SubscriptionStartDate, "startDate", RequestValueDataType.YearMonthDay));
            schema.Add(RequestValueId.SubscriptionTotalOccurrences, new RequestValueDescriptor(RequestValueId.SubscriptionTotalOccurrences, "totalOccurrences", RequestValueDataType.IntValue));
            schema.Add(RequestValueId.SubscriptionTrialOccurrences, new RequestValueDescriptor(RequestValueId.SubscriptionTrialOccurrences, "trialOccurrences", RequestValueDataType.IntValue));
            schema.Add(RequestValueId.Amount, new RequestValueDescriptor(RequestValueId.Amount, "amount", RequestValueDataType.MoneyValue));
            schema.Add(RequestValueId.SubscriptionTrialAmount, new RequestValueDescriptor(RequestValueId.SubscriptionTrialAmount, "trialAmount", RequestValueDataType.MoneyValue));
            schema.Add(RequestValueId.CreditCardNumber, new RequestValueDescriptor(RequestValueId.CreditCardNumber, "cardNumber"));
            schema.Add(RequestValueId.CreditCardExpiration, new RequestValueDescriptor(RequestValueId.CreditCardExpiration, "expirationDate", RequestValueDataType.YearMonth));
            schema.Add(RequestValueId.BankAccountType, new RequestValueDescriptor(RequestValueId.BankAccountType, "accountType", RequestValueDataType.EnumValue));
            schema.Add(RequestValueId.BankRoutingNumber, new RequestValueDescriptor(RequestValueId.BankRoutingNumber, "routingNumber"));
            schema.Add(RequestValueId.BankAccountNumber, new RequestValueDescriptor(RequestValueId.BankAccountNumber, "accountNumber"));
            schema.Add(RequestValueId.BankNameOnAccount, new RequestValueDescriptor(RequestValueId.BankNameOnAccount, "nameOnAccount"));
            schema.Add(RequestValueId.BankName, new RequestValueDescriptor(RequestValueId.BankName, "bankName"));
            schema.Add(RequestValueId.ECheckType, new RequestValueDescriptor(RequestValueId.ECheckType, "echeckType", RequestValueDataType.EnumValue));
            schema.Add(RequestValueId.OrderInvoiceNumber, new RequestValueDescriptor(RequestValueId.OrderInvoiceNumber, "invoiceNumber"));
            schema.Add(RequestValueId.OrderDescription, new RequestValueDescriptor(RequestValueId.OrderDescription, "description"));
            schema.Add(RequestValueId.CustomerType, new RequestValueDescriptor(RequestValueId.CustomerType, "type", RequestValueDataType.EnumValue));
            schema.Add(RequestValueId.CustomerId, new RequestValueDescriptor(RequestValueId.CustomerId, "id"));
            schema.Add(RequestValueId.CustomerEmail, new RequestValueDescriptor(RequestValueId.CustomerEmail, "email"));
            schema.Add(RequestValueId.CustomerPhoneNumber, new RequestValueDescriptor(RequestValueId.CustomerPhoneNumber, "phoneNumber"));
            schema.Add(RequestValueId.CustomerFaxNumber, new RequestValueDescriptor(RequestValueId.CustomerFaxNumber, "faxNumber"));
            schema.Add(RequestValueId.CustomerDriversLicenseNumber, new RequestValueDescriptor(RequestValueId.CustomerDriversLicenseNumber, "number"));
            schema.Add(RequestValueId.CustomerDriversLicenseState, new RequestValueDescriptor(RequestValueId.CustomerDriversLicenseState, "state"));
            schema.Add(RequestValueId.CustomerDriversLicenseDateOfBirth, new RequestValueDescriptor(RequestValueId.CustomerDriversLicenseDateOfBirth, "dateOfBirth", RequestValueDataType.YearMonthDay));
            schema.Add(RequestValueId.CustomerTaxId, new RequestValueDescriptor(RequestValueId.CustomerTaxId, "taxId"));
            schema.Add(RequestValueId.BillToFirstName, new RequestValueDescriptor(RequestValueId.BillToFirstName, "firstName"));
            schema.Add(RequestValueId.BillToLastName, new RequestValueDescriptor(RequestValueId.BillToLastName, "lastName"));
            schema.Add(RequestValueId.BillToCompany, new RequestValueDescriptor(RequestValueId.BillToCompany, "company"));
            schema.Add(RequestValueId.BillToAddress, new RequestValueDescriptor(RequestValueId.BillToAddress, "address"));
            schema.Add(RequestValueId.BillToCity, new RequestValueDescriptor(RequestValueId.BillToCity, "city"));
            schema.Add(RequestValueId.BillToState, new RequestValueDescriptor(RequestValueId.BillToState, "state"));
            schema.Add(RequestValueId.BillToZip, new RequestValueDescriptor(RequestValueId.BillToZip, "zip"));
            schema.Add(RequestValueId.BillToCountry, new RequestValueDescriptor(RequestValueId.BillToCountry, "country"));
            schema.Add(RequestValueId.ShipToFirstName, new RequestValueDescriptor(RequestValueId.ShipToFirstName, "firstName"));
            schema.Add(RequestValueId.ShipToLastName, new RequestValueDescriptor(RequestValueId.ShipToLastName, "lastName"));
            schema.Add(RequestValueId.ShipToCompany, new RequestValueDescriptor(RequestValueId.ShipToCompany, "company"));
            schema.Add(RequestValueId.ShipToAddress, new RequestValueDescriptor(RequestValueId.ShipToAddress, "address"));
            schema.Add(RequestValueId.ShipToCity, new RequestValueDescriptor(RequestValueId.ShipToCity, "city"));
            schema.Add(RequestValueId.ShipToState, new RequestValueDescriptor(RequestValueId.ShipToState, "state"));
            schema.Add(RequestValueId.ShipToZip, new RequestValueDescriptor(RequestValueId.ShipToZip, "zip"));
            schema.Add(RequestValueId.ShipToCountry, new RequestValueDescriptor(RequestValueId.ShipToCountry, "country"));

            return schema;
        }

        /// <summary>
        /// Holds the request for this call only. The finally block clears it even if emitting
        /// throws, so the helper never keeps a stale request between calls.
        /// </summary>
        internal void EmitSubscriptionNodes(XmlRequestBase xmlHelper, XmlNode nodeParent)
        {
            try
            {
                this.xmlHelper = xmlHelper;
                EmitSubscription(nodeParent);
            }
            finally
            {
                this.xmlHelper = null;
            }
        }

        /// <summary>
        /// Builds the subscription element. It is attached to the parent only if at least one child
        /// value or subtree was written, so a request with no subscription data gets no empty
        /// element.
        /// </summary>
        protected void EmitSubscription(XmlNode nodeParent)
        {
            // Every child call may set this flag to true, and none sets it back to false. It ends
            // up true if any part was written.
            bool treeWasAdded = false;

            XmlNode node = xmlHelper.XmlDocument.CreateElement("subscription");

            // The child order here sets the order of the elements in the XML that is sent. Keep it
            // when adding or moving values.
            xmlHelper.AppendValueElement(node, RequestValueId.SubscriptionName, ref treeWasAdded);
            EmitSubscriptionPaymentSchedule(node, ref treeWasAdded);
            xmlHelper.AppendValueElement(node, RequestValueId.Amount, ref treeWasAdded);
            xmlHelper.AppendValueElement(node, RequestValueId.SubscriptionTrialAmount, ref treeWasAdded);
            EmitSubscriptionPayment(node, ref treeWasAdded);
            EmitSubscriptionOrder(node, ref treeWasAdded);
            EmitSubscriptionCustomer(node, ref treeWasAdded);
            EmitSubscriptionBillTo(node, ref treeWasAdded);
            EmitSubscriptionShipTo(node, ref treeWasAdded);

            if (treeWasAdded == true)
            {
                nodeParent.AppendChild(node);
            }
        }

        /// <summary>
        /// Builds paymentSchedule and nests interval inside it only when length or unit is set. The
        /// whole schedule is dropped when nothing in it has a value.
        /// </summary>
        protected void EmitSubscriptionPaymentSchedule(XmlNode nodeParent, ref bool treeWasAdded)
        {
            bool mainTreeWasAdded = false;

            bool tempTreeWasAdded = false;
            XmlNode tempNode1 = xmlHelper.XmlDocument.CreateElement("paymentSchedule");
            XmlNode tempNode2 = xmlHelper.XmlDocument.CreateElement("interval");

            xmlHelper.AppendValueElement(tempNode2, RequestValueId.SubscriptionIntervalLength, ref tempTreeWasAdded);
            xmlHelper.AppendValueElement(tempNode2, RequestValueId.SubscriptionIntervalUnit, ref tempTreeWasAdded);

            // Interval is appended ahead of startDate and the occurrence counts, which keeps its
            // place as the first child.
            if (tempTreeWasAdded == true)
            {
                tempNode1.AppendChild(tempNode2);
                mainTreeWasAdded = true;
            }

            xmlHelper.AppendValueElement(tempNode1, RequestValueId.SubscriptionStartDate, ref mainTreeWasAdded);
            xmlHelper.AppendValueElement(tempNode1, RequestValueId.SubscriptionTotalOccurrences, ref mainTreeWasAdded);
            xmlHelper.AppendValueElement(tempNode1, RequestValueId.SubscriptionTrialOccurrences, ref mainTreeWasAdded);

            if (mainTreeWasAdded == true)
            {
                nodeParent.AppendChild(tempNode1);
                treeWasAdded = true;
            }
        }

        /// <summary>
        /// Payment may hold creditCard, bankAccount or both. Each one is added only when one of its
        /// own values is present, and both are filled from the same request values.
        /// </summary>
        protected void EmitSubscriptionPayment(XmlNode nodeParent, ref bool treeWasAdded)
        {
            bool mainTreeWasAdded = false;

            bool tempTreeWasAdded = false;
            XmlNode tempNode1 = xmlHelper.XmlDocument.CreateElement("payment");
            XmlNode tempNode2 = xmlHelper.XmlDocument.CreateElement("creditCard");

            xmlHelper.AppendValueElement(tempNode2, RequestValueId.CreditCardNumber, ref tempTreeWasAdded);
            xmlHelper.AppendValueElement(tempNode2, RequestValueId.CreditCardExpiration, ref tempTreeWasAdded);

            if (tempTreeWasAdded == true)
            {
                tempNode1.AppendChild(tempNode2);
                mainTreeWasAdded = true;
            }

            // The flag is reset and a new element is made, so that the card result does not make
            // an empty bankAccount get added.
            tempTreeWasAdded = false;
            tempNode2 = xmlHelper.XmlDocument.CreateElement("bankAccount");

            xmlHelper.AppendValueElement(tempNode2, RequestValueId.BankAccountType, ref tempTreeWasAdded);
            xmlHelper.AppendValueElement(tempNode2, RequestValueId.BankRoutingNumber, ref tempTreeWasAdded);
            xmlHelper.AppendValueElement(tempNode2, RequestValueId.BankAccountNumber, ref tempTreeWasAdded);
            xmlHelper.AppendValueElement(tempNode2, RequestValueId.BankNameOnAccount, ref tempTreeWasAdded);
            // Both echeckType and bankName are written after nameOnAccount, in this fixed order.
            xmlHelper.AppendValueElement(tempNode2, RequestValueId.ECheckType, ref tempTreeWasAdded);
            xmlHelper.AppendValueElement(tempNode2, RequestValueId.BankName, ref tempTreeWasAdded);

            if (tempTreeWasAdded == true)
            {
                tempNode1.AppendChild(tempNode2);
                mainTreeWasAdded = true;
            }

            if (mainTreeWasAdded == true)
            {
                nodeParent.AppendChild(tempNode1);
                treeWasAdded = true;
            }
        }

        protected void EmitSubscriptionOrder(XmlNode nodeParent, ref bool treeWasAdded)
        {
            bool mainTreeWasAdded = false;

            XmlNode tempNode1 = xmlHelper.XmlDocument.CreateElement("order");

            xmlHelper.AppendValueElement(tempNode1, RequestValueId.OrderInvoiceNumber, ref mainTreeWasAdded);
            xmlHelper.AppendValueElement(tempNode1, RequestValueId.OrderDescription, ref mainTreeWasAdded);

            if (mainTreeWasAdded == true)
            {
                nodeParent.AppendChild(tempNode1);
                treeWasAdded = true;
            }
        }

        /// <summary>
        /// Customer fields come first, then driversLicense, then taxId. That order is kept when the
        /// license subtree is present.
        /// </summary>
        protected void EmitSubscriptionCustomer(XmlNode nodeParent, ref bool treeWasAdded)
        {
            bool tempTreeWasAdded = false;
            bool firstTreeWasAdded = false;

            XmlNode tempNode1 = xmlHelper.XmlDocument.CreateElement("customer");

            xmlHelper.AppendValueElement(tempNode1, RequestValueId.CustomerType, ref firstTreeWasAdded);
            xmlHelper.AppendValueElement(tempNode1, RequestValueId.CustomerId, ref firstTreeWasAdded);
            xmlHelper.AppendValueElement(tempNode1, RequestValueId.CustomerEmail, ref firstTreeWasAdded);
            xmlHelper.AppendValueElement(tempNode1, RequestValueId.CustomerPhoneNumber, ref firstTreeWasAdded);
            xmlHelper.AppendValueElement(tempNode1, RequestValueId.CustomerFaxNumber, ref firstTreeWasAdded);

            XmlNode tempNode2 = xmlHelper.XmlDocument.CreateElement("driversLicense");

            xmlHelper.AppendValueElement(tempNode2, RequestValueId.CustomerDriversLicenseNumber, ref tempTreeWasAdded);
            xmlHelper.AppendValueElement(tempNode2, RequestValueId.CustomerDriversLicenseState, ref tempTreeWasAdded);
            xmlHelper.AppendValueElement(tempNode2, RequestValueId.CustomerDriversLicenseDateOfBirth, ref tempTreeWasAdded);

            // The license element is attached only when number, state or date of birth is set. The
            // call then marks customer as having content.
            if (tempTreeWasAdded == true)
            {
                tempNode1.AppendChild(tempNode2);
                firstTreeWasAdded = true;
            }

            xmlHelper.AppendValueElement(tempNode1, RequestValueId.CustomerTaxId, ref firstTreeWasAdded);

            if (firstTreeWasAdded == true)
            {
                nodeParent.AppendChild(tempNode1);
                treeWasAdded = true;
            }
        }

        /// <summary>
        /// Each address block is sent only if at least one of its fields has a value.
        /// </summary>
        protected void EmitSubscriptionBillTo(XmlNode nodeParent, ref bool treeWasAdded)
        {
            bool mainTreeWasAdded = false;

            XmlNode tempNode1 = xmlHelper.XmlDocument.CreateElement("billTo");

            xmlHelper.AppendValueElement(tempNode1, RequestValueId.BillToFirstName, ref mainTreeWasAdded);
            xmlHelper.AppendValueElement(tempNode1, RequestValueId.BillToLastName, ref mainTreeWasAdded);
            xmlHelper.AppendValueElement(tempNode1, RequestValueId.BillToCompany, ref mainTreeWasAdded);
            xmlHelper.AppendValueElement(tempNode1, RequestValueId.BillToAddress, ref mainTreeWasAdded);
            xmlHelper.AppendValueElement(tempNode1, RequestValueId.BillToCity, ref mainTreeWasAdded);
            xmlHelper.AppendValueElement(tempNode1, RequestValueId.BillToState, ref mainTreeWasAdded);
            xmlHelper.AppendValueElement(tempNode1, RequestValueId.BillToZip, ref mainTreeWasAdded);
            xmlHelper.AppendValueElement(tempNode1, RequestValueId.BillToCountry, ref mainTreeWasAdded);

            if (mainTreeWasAdded == true)
            {
                nodeParent.AppendChild(tempNode1);
                treeWasAdded = true;
            }
        }

        protected void EmitSubscriptionShipTo(XmlNode nodeParent, ref bool treeWasAdded)
        {
            bool mainTreeWasAdded = false;

            XmlNode tempNode1 = xmlHelper.XmlDocument.CreateElement("shipTo");

            xmlHelper.AppendValueElement(tempNode1, RequestValueId.ShipToFirstName, ref mainTreeWasAdded);
            xmlHelper.AppendValueElement(tempNode1, RequestValueId.ShipToLastName, ref mainTreeWasAdded);
            xmlHelper.AppendValueElement(tempNode1, RequestValueId.ShipToCompany, ref mainTreeWasAdded);
            xmlHelper.AppendValueElement(tempNode1, RequestValueId.ShipToAddress, ref mainTreeWasAdded);
            xmlHelper.AppendValueElement(tempNode1, RequestValueId.ShipToCity, ref mainTreeWasAdded);
            xmlHelper.AppendValueElement(tempNode1, RequestValueId.ShipToState, ref mainTreeWasAdded);
            xmlHelper.AppendValueElement(tempNode1, RequestValueId.ShipToZip, ref mainTreeWasAdded);
            xmlHelper.AppendValueElement(tempNode1, RequestValueId.ShipToCountry, ref mainTreeWasAdded);

            if (mainTreeWasAdded == true)
            {
                nodeParent.AppendChild(tempNode1);
                treeWasAdded = true;
            }
        }
    }
}
