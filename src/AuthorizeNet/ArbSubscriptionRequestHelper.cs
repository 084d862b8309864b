/*
 * Builds the subscription part of an XML request and supplies the tables behind it.
 * CreateSubscriptionSchema links each request value id to an element name and data type.
 * CreateEnumTextMaps turns enum values into gateway text. EmitSubscriptionNodes lends the caller's
 * XmlRequestBase to the protected Emit methods for one call. Each Emit method builds a detached
 * element, asks the helper to append value elements into it, and attaches it to its parent only
 * when its ref flag reports that something was added. That flag is how "something was added"
 * travels up each level of nesting. The enum text maps are static, shared by all instances, and
 * built on first access to TextMaps.
 */
using System.Xml;

using BraneLia.BillIt.Common;

namespace BraneLia.BillIt.AuthorizeNet
{
    /// <summary>
    /// An instance carries no state between calls; xmlHelper is only set while
    /// EmitSubscriptionNodes runs.
    /// </summary>
    internal class ArbSubscriptionRequestHelper
    {
        /// <summary>
        /// Shared by every instance and every request type that uses this helper. It stays null
        /// until CreateEnumTextMaps assigns a fully built set.
        /// </summary>
        private static EnumTextMaps textMaps;
        /// <summary>
        /// The request whose document and values the Emit methods read. Every protected Emit method
        /// dereferences it, so they work only inside EmitSubscriptionNodes, which sets it and
        /// clears it again.
        /// </summary>
        private XmlRequestBase xmlHelper;

        internal ArbSubscriptionRequestHelper()
        {
            xmlHelper = null;
        }

        /// <summary>
        /// Builds the maps on first read, so GetXmlTextForEnumValue never needs a separate setup
        /// call.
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
            // Any miss below leaves this empty string as the result.
            string result = string.Empty;
            EnumTextMaps maps = TextMaps;
            if (maps != null)
            {
                // Each lookup is checked before indexing. An id with no map, or an enum value
                // missing from its map, therefore falls through to the empty result instead of
                // reading a missing key.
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
        /// Fills four maps, one for each id that CreateSubscriptionSchema marks as EnumValue:
        /// interval unit, bank account type, eCheck type and customer type. To give another enum id
        /// gateway text, add its map here.
        /// </summary>
        internal static void CreateEnumTextMaps()
        {
            // The guard keeps a second call from replacing maps that already exist. The maps are
            // shared only once they are full.
            if (textMaps == null)
            {
                EnumTextMaps maps = new EnumTextMaps();

                // Only Days and Months have entries. Any other value cast to this enum gets the
                // empty string from GetXmlTextForEnumValue.
                EnumTextValues intervalUnit = new EnumTextValues();
                intervalUnit.Add((int)SubscriptionIntervalUnit.Days, "days");
                intervalUnit.Add((int)SubscriptionIntervalUnit.Months, "months");
                maps.Add(RequestValueId.SubscriptionIntervalUnit, intervalUnit);

                EnumTextValues bankAccountType = new EnumTextValues();
                bankAccountType.Add((int)BankAccountType.BusinessChecking, "businessChecking");
                bankAccountType.Add((int)BankAccountType.Checking, "checking");
                bankAccountType.Add((int)BankAccountType.Savings, "savings");
                maps.Add(RequestValueId.BankAccountType, bankAccountType);

                EnumTextValues eCheckType = new EnumTextValues();
                eCheckType.Add((int)ECheckType.CCD, "CCD");
                eCheckType.Add((int)ECheckType.PPD, "PPD");
                eCheckType.Add((int)ECheckType.WEB, "WEB");
                maps.Add(RequestValueId.ECheckType, eCheckType);

                EnumTextValues customerType = new EnumTextValues();
                customerType.Add((int)CustomerType.Business, "business");
                customerType.Add((int)CustomerType.Individual, "individual");
                maps.Add(RequestValueId.CustomerType, customerType);
                textMaps = maps;
            }
        }

        /// <summary>
        /// Returns a new dictionary on every call, so a caller may add its own entries without
        /// touching other requests; ArbUpdateSubscriptionRequest adds SubscriptionId this way.
        /// Entries go through Dictionary.Add, so adding an id twice throws ArgumentException.
        /// Descriptors built without a data type get Text from the two-argument
        /// RequestValueDescriptor constructor.
        /// </summary>
        internal static RequestValueDescriptors CreateSubscriptionSchema()
        {
            RequestValueDescriptors schema = new RequestValueDescriptors();

            // MerchantId and SubscriptionName share the same element name. The id is the key here,
            // and the parent an emitter appends the value to decides where each one ends up.
            schema.Add(RequestValueId.MerchantId, new RequestValueDescriptor(RequestValueId.MerchantId, ArbXmlConstants.name));
            schema.Add(RequestValueId.TransactionKey, new RequestValueDescriptor(RequestValueId.TransactionKey, ArbXmlConstants.transactionKey));
            schema.Add(RequestValueId.SubscriptionReferenceId, new RequestValueDescriptor(RequestValueId.SubscriptionReferenceId, ArbXmlConstants.refId));
            schema.Add(RequestValueId.SubscriptionName, new RequestValueDescriptor(RequestValueId.SubscriptionName, ArbXmlConstants.name));
            schema.Add(RequestValueId.SubscriptionIntervalLength, new RequestValueDescriptor(RequestValueId.SubscriptionIntervalLength, ArbXmlConstants.length, RequestValueDataType.IntValue));
            // One of the four EnumValue entries. Its text comes from the maps that
            // CreateEnumTextMaps builds under the same id.
            schema.Add(RequestValueId.SubscriptionIntervalUnit, new RequestValueDescriptor(RequestValueId.SubscriptionIntervalUnit, ArbXmlConstants.unit, RequestValueDataType.EnumValue));
            // Start date and, below, driver's license date of birth use YearMonthDay, while card
            // expiration uses YearMonth.
            schema.Add(RequestValueId.SubscriptionStartDate, new RequestValueDescriptor(RequestValueId.SubscriptionStartDate, ArbXmlConstants.startDate, RequestValueDataType.YearMonthDay));
            schema.Add(RequestValueId.SubscriptionTotalOccurrences, new RequestValueDescriptor(RequestValueId.SubscriptionTotalOccurrences, ArbXmlConstants.totalOccurrences, RequestValueDataType.IntValue));
            schema.Add(RequestValueId.SubscriptionTrialOccurrences, new RequestValueDescriptor(RequestValueId.SubscriptionTrialOccurrences, ArbXmlConstants.trialOccurrences, RequestValueDataType.IntValue));
            // Amount and trial amount are both typed MoneyValue.
            schema.Add(RequestValueId.Amount, new RequestValueDescriptor(RequestValueId.Amount, ArbXmlConstants.amount, RequestValueDataType.MoneyValue));
            schema.Add(RequestValueId.SubscriptionTrialAmount, new RequestValueDescriptor(RequestValueId.SubscriptionTrialAmount, ArbXmlConstants.trialAmount, RequestValueDataType.MoneyValue));
            schema.Add(RequestValueId.CreditCardNumber, new RequestValueDescriptor(RequestValueId.CreditCardNumber, ArbXmlConstants.cardNumber));
            schema.Add(RequestValueId.CreditCardExpiration, new RequestValueDescriptor(RequestValueId.CreditCardExpiration, ArbXmlConstants.expirationDate, RequestValueDataType.YearMonth));
            schema.Add(RequestValueId.BankAccountType, new RequestValueDescriptor(RequestValueId.BankAccountType, ArbXmlConstants.accountType, RequestValueDataType.EnumValue));
            schema.Add(RequestValueId.BankRoutingNumber, new RequestValueDescriptor(RequestValueId.BankRoutingNumber, ArbXmlConstants.routingNumber));
            schema.Add(RequestValueId.BankAccountNumber, new RequestValueDescriptor(RequestValueId.BankAccountNumber, ArbXmlConstants.accountNumber));
            schema.Add(RequestValueId.BankNameOnAccount, new RequestValueDescriptor(RequestValueId.BankNameOnAccount, ArbXmlConstants.nameOnAccount));
            schema.Add(RequestValueId.BankName, new RequestValueDescriptor(RequestValueId.BankName, ArbXmlConstants.bankName));
            schema.Add(RequestValueId.ECheckType, new RequestValueDescriptor(RequestValueId.ECheckType, ArbXmlConstants.echeckType, RequestValueDataType.EnumValue));
            schema.Add(RequestValueId.OrderInvoiceNumber, new RequestValueDescriptor(RequestValueId.OrderInvoiceNumber, ArbXmlConstants.invoiceNumber));
            schema.Add(RequestValueId.OrderDescription, new RequestValueDescriptor(RequestValueId.OrderDescription, ArbXmlConstants.description));
            schema.Add(RequestValueId.CustomerType, new RequestValueDescriptor(RequestValueId.CustomerType, ArbXmlConstants.type, RequestValueDataType.EnumValue));
            schema.Add(RequestValueId.CustomerId, new RequestValueDescriptor(RequestValueId.CustomerId, ArbXmlConstants.id));
            schema.Add(RequestValueId.CustomerEmail, new RequestValueDescriptor(RequestValueId.CustomerEmail, ArbXmlConstants.email));
            schema.Add(RequestValueId.CustomerPhoneNumber, new RequestValueDescriptor(RequestValueId.CustomerPhoneNumber, ArbXmlConstants.phoneNumber));
            schema.Add(RequestValueId.CustomerFaxNumber, new RequestValueDescriptor(RequestValueId.CustomerFaxNumber, ArbXmlConstants.faxNumber));
            // The license number, state and date of birth are emitted inside the driversLicense
            // element. State shares its element name with the bill-to and ship-to state.
            schema.Add(RequestValueId.CustomerDriversLicenseNumber, new RequestValueDescriptor(RequestValueId.CustomerDriversLicenseNumber, ArbXmlConstants.number));
            schema.Add(RequestValueId.CustomerDriversLicenseState, new RequestValueDescriptor(RequestValueId.CustomerDriversLicenseState, ArbXmlConstants.state));
            schema.Add(RequestValueId.CustomerDriversLicenseDateOfBirth, new RequestValueDescriptor(RequestValueId.CustomerDriversLicenseDateOfBirth, ArbXmlConstants.dateOfBirth, RequestValueDataType.YearMonthDay));
            schema.Add(RequestValueId.CustomerTaxId, new RequestValueDescriptor(RequestValueId.CustomerTaxId, ArbXmlConstants.taxId));
            // Bill-to and ship-to use the same element names and are told apart only by the billTo
            // or shipTo parent they are emitted under.
            schema.Add(RequestValueId.BillToFirstName, new RequestValueDescriptor(RequestValueId.BillToFirstName, ArbXmlConstants.firstName));
            schema.Add(RequestValueId.BillToLastName, new RequestValueDescriptor(RequestValueId.BillToLastName, ArbXmlConstants.lastName));
            schema.Add(RequestValueId.BillToCompany, new RequestValueDescriptor(RequestValueId.BillToCompany, ArbXmlConstants.company));
            schema.Add(RequestValueId.BillToAddress, new RequestValueDescriptor(RequestValueId.BillToAddress, ArbXmlConstants.address));
            schema.Add(RequestValueId.BillToCity, new RequestValueDescriptor(RequestValueId.BillToCity, ArbXmlConstants.city));
            schema.Add(RequestValueId.BillToState, new RequestValueDescriptor(RequestValueId.BillToState, ArbXmlConstants.state));
            schema.Add(RequestValueId.BillToZip, new RequestValueDescriptor(RequestValueId.BillToZip, ArbXmlConstants.zip));
            schema.Add(RequestValueId.BillToCountry, new RequestValueDescriptor(RequestValueId.BillToCountry, ArbXmlConstants.country));
            schema.Add(RequestValueId.ShipToFirstName, new RequestValueDescriptor(RequestValueId.ShipToFirstName, ArbXmlConstants.firstName));
            schema.Add(RequestValueId.ShipToLastName, new RequestValueDescriptor(RequestValueId.ShipToLastName, ArbXmlConstants.lastName));
            schema.Add(RequestValueId.ShipToCompany, new RequestValueDescriptor(RequestValueId.ShipToCompany, ArbXmlConstants.company));
            schema.Add(RequestValueId.ShipToAddress, new RequestValueDescriptor(RequestValueId.ShipToAddress, ArbXmlConstants.address));
            schema.Add(RequestValueId.ShipToCity, new RequestValueDescriptor(RequestValueId.ShipToCity, ArbXmlConstants.city));
            schema.Add(RequestValueId.ShipToState, new RequestValueDescriptor(RequestValueId.ShipToState, ArbXmlConstants.state));
            schema.Add(RequestValueId.ShipToZip, new RequestValueDescriptor(RequestValueId.ShipToZip, ArbXmlConstants.zip));
            schema.Add(RequestValueId.ShipToCountry, new RequestValueDescriptor(RequestValueId.ShipToCountry, ArbXmlConstants.country));

            return schema;
        }

        /// <summary>
        /// The finally block clears the borrowed helper even if emitting throws, so no reference to
        /// the request outlives the call.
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
        /// Children are appended in call order, so this sequence fixes the order of elements inside
        /// subscription. With no value set in any group, nothing is attached and nodeParent is left
        /// as it was.
        /// </summary>
        protected void EmitSubscription(XmlNode nodeParent)
        {
            bool treeWasAdded = false;

            // The element is created from the request's document but stays detached until the
            // check below, so an empty subscription never reaches the output.
            XmlNode node = xmlHelper.XmlDocument.CreateElement(ArbXmlConstants.subscription);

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
        /// Interval length and unit go into a nested interval element. Start date, total
        /// occurrences and trial occurrences sit directly under paymentSchedule. For example, with
        /// only SubscriptionStartDate set, intervalWasAdded stays false and interval is dropped.
        /// The start date still makes the schedule appear.
        /// </summary>
        protected void EmitSubscriptionPaymentSchedule(XmlNode nodeParent, ref bool treeWasAdded)
        {
            bool mainTreeWasAdded = false;

            bool intervalWasAdded = false;
            XmlNode scheduleNode = xmlHelper.XmlDocument.CreateElement(ArbXmlConstants.paymentSchedule);
            XmlNode intervalNode = xmlHelper.XmlDocument.CreateElement(ArbXmlConstants.interval);

            xmlHelper.AppendValueElement(intervalNode, RequestValueId.SubscriptionIntervalLength, ref intervalWasAdded);
            xmlHelper.AppendValueElement(intervalNode, RequestValueId.SubscriptionIntervalUnit, ref intervalWasAdded);

            // A non-empty interval is enough to attach the schedule, even with no start date or
            // occurrence counts.
            if (intervalWasAdded == true)
            {
                // The interval is appended before the values below, so it comes first within
                // paymentSchedule.
                scheduleNode.AppendChild(intervalNode);
                mainTreeWasAdded = true;
            }

            xmlHelper.AppendValueElement(scheduleNode, RequestValueId.SubscriptionStartDate, ref mainTreeWasAdded);
            xmlHelper.AppendValueElement(scheduleNode, RequestValueId.SubscriptionTotalOccurrences, ref mainTreeWasAdded);
            xmlHelper.AppendValueElement(scheduleNode, RequestValueId.SubscriptionTrialOccurrences, ref mainTreeWasAdded);

            if (mainTreeWasAdded == true)
            {
                nodeParent.AppendChild(scheduleNode);
                treeWasAdded = true;
            }
        }

        /// <summary>
        /// Builds a creditCard element and a bankAccount element independently, and attaches each
        /// one that received a value. If both card and bank values are set, both appear under
        /// payment; the code does not choose between them.
        /// </summary>
        protected void EmitSubscriptionPayment(XmlNode nodeParent, ref bool treeWasAdded)
        {
            bool mainTreeWasAdded = false;

            bool methodWasAdded = false;
            XmlNode paymentNode = xmlHelper.XmlDocument.CreateElement(ArbXmlConstants.payment);
            XmlNode methodNode = xmlHelper.XmlDocument.CreateElement(ArbXmlConstants.creditCard);

            xmlHelper.AppendValueElement(methodNode, RequestValueId.CreditCardNumber, ref methodWasAdded);
            xmlHelper.AppendValueElement(methodNode, RequestValueId.CreditCardExpiration, ref methodWasAdded);

            if (methodWasAdded == true)
            {
                paymentNode.AppendChild(methodNode);
                mainTreeWasAdded = true;
            }

            // The flag is reset and the variable reused for the bank account. Without the reset, a
            // card value alone would attach an empty bankAccount element as well.
            methodWasAdded = false;
            methodNode = xmlHelper.XmlDocument.CreateElement(ArbXmlConstants.bankAccount);

            xmlHelper.AppendValueElement(methodNode, RequestValueId.BankAccountType, ref methodWasAdded);
            xmlHelper.AppendValueElement(methodNode, RequestValueId.BankRoutingNumber, ref methodWasAdded);
            xmlHelper.AppendValueElement(methodNode, RequestValueId.BankAccountNumber, ref methodWasAdded);
            xmlHelper.AppendValueElement(methodNode, RequestValueId.BankNameOnAccount, ref methodWasAdded);
            xmlHelper.AppendValueElement(methodNode, RequestValueId.ECheckType, ref methodWasAdded);
            xmlHelper.AppendValueElement(methodNode, RequestValueId.BankName, ref methodWasAdded);

            if (methodWasAdded == true)
            {
                paymentNode.AppendChild(methodNode);
                mainTreeWasAdded = true;
            }

            if (mainTreeWasAdded == true)
            {
                nodeParent.AppendChild(paymentNode);
                treeWasAdded = true;
            }
        }

        /// <summary>
        /// Adds an order element holding invoice number and description, only when at least one of
        /// them was added.
        /// </summary>
        protected void EmitSubscriptionOrder(XmlNode nodeParent, ref bool treeWasAdded)
        {
            bool mainTreeWasAdded = false;

            XmlNode orderNode = xmlHelper.XmlDocument.CreateElement(ArbXmlConstants.order);

            xmlHelper.AppendValueElement(orderNode, RequestValueId.OrderInvoiceNumber, ref mainTreeWasAdded);
            xmlHelper.AppendValueElement(orderNode, RequestValueId.OrderDescription, ref mainTreeWasAdded);

            if (mainTreeWasAdded == true)
            {
                nodeParent.AppendChild(orderNode);
                treeWasAdded = true;
            }
        }

        /// <summary>
        /// The driversLicense element is appended after fax number and before tax id, so tax id
        /// follows the license in the output. A license value alone is enough to attach customer.
        /// </summary>
        protected void EmitSubscriptionCustomer(XmlNode nodeParent, ref bool treeWasAdded)
        {
            bool licenseWasAdded = false;
            bool mainTreeWasAdded = false;

            XmlNode customerNode = xmlHelper.XmlDocument.CreateElement(ArbXmlConstants.customer);

            xmlHelper.AppendValueElement(customerNode, RequestValueId.CustomerType, ref mainTreeWasAdded);
            xmlHelper.AppendValueElement(customerNode, RequestValueId.CustomerId, ref mainTreeWasAdded);
            xmlHelper.AppendValueElement(customerNode, RequestValueId.CustomerEmail, ref mainTreeWasAdded);
            xmlHelper.AppendValueElement(customerNode, RequestValueId.CustomerPhoneNumber, ref mainTreeWasAdded);
            xmlHelper.AppendValueElement(customerNode, RequestValueId.CustomerFaxNumber, ref mainTreeWasAdded);

            // Filled through its own flag, so an empty license element is dropped while customer
            // can still appear.
            XmlNode licenseNode = xmlHelper.XmlDocument.CreateElement(ArbXmlConstants.driversLicense);

            xmlHelper.AppendValueElement(licenseNode, RequestValueId.CustomerDriversLicenseNumber, ref licenseWasAdded);
            xmlHelper.AppendValueElement(licenseNode, RequestValueId.CustomerDriversLicenseState, ref licenseWasAdded);
            xmlHelper.AppendValueElement(licenseNode, RequestValueId.CustomerDriversLicenseDateOfBirth, ref licenseWasAdded);

            if (licenseWasAdded == true)
            {
                customerNode.AppendChild(licenseNode);
                mainTreeWasAdded = true;
            }

            xmlHelper.AppendValueElement(customerNode, RequestValueId.CustomerTaxId, ref mainTreeWasAdded);

            if (mainTreeWasAdded == true)
            {
                nodeParent.AppendChild(customerNode);
                treeWasAdded = true;
            }
        }

        /// <summary>
        /// Same pattern as the order element, over the eight bill-to values.
        /// </summary>
        protected void EmitSubscriptionBillTo(XmlNode nodeParent, ref bool treeWasAdded)
        {
            bool mainTreeWasAdded = false;

            XmlNode billToNode = xmlHelper.XmlDocument.CreateElement(ArbXmlConstants.billTo);

            xmlHelper.AppendValueElement(billToNode, RequestValueId.BillToFirstName, ref mainTreeWasAdded);
            xmlHelper.AppendValueElement(billToNode, RequestValueId.BillToLastName, ref mainTreeWasAdded);
            xmlHelper.AppendValueElement(billToNode, RequestValueId.BillToCompany, ref mainTreeWasAdded);
            xmlHelper.AppendValueElement(billToNode, RequestValueId.BillToAddress, ref mainTreeWasAdded);
            xmlHelper.AppendValueElement(billToNode, RequestValueId.BillToCity, ref mainTreeWasAdded);
            xmlHelper.AppendValueElement(billToNode, RequestValueId.BillToState, ref mainTreeWasAdded);
            xmlHelper.AppendValueElement(billToNode, RequestValueId.BillToZip, ref mainTreeWasAdded);
            xmlHelper.AppendValueElement(billToNode, RequestValueId.BillToCountry, ref mainTreeWasAdded);

            if (mainTreeWasAdded == true)
            {
                nodeParent.AppendChild(billToNode);
                treeWasAdded = true;
            }
        }

        /// <summary>
        /// Mirrors EmitSubscriptionBillTo with the ship-to ids. The element names are the same;
        /// only the shipTo parent differs.
        /// </summary>
        protected void EmitSubscriptionShipTo(XmlNode nodeParent, ref bool treeWasAdded)
        {
            bool mainTreeWasAdded = false;

            XmlNode shipToNode = xmlHelper.XmlDocument.CreateElement(ArbXmlConstants.shipTo);

            xmlHelper.AppendValueElement(shipToNode, RequestValueId.ShipToFirstName, ref mainTreeWasAdded);
            xmlHelper.AppendValueElement(shipToNode, RequestValueId.ShipToLastName, ref mainTreeWasAdded);
            xmlHelper.AppendValueElement(shipToNode, RequestValueId.ShipToCompany, ref mainTreeWasAdded);
            xmlHelper.AppendValueElement(shipToNode, RequestValueId.ShipToAddress, ref mainTreeWasAdded);
            xmlHelper.AppendValueElement(shipToNode, RequestValueId.ShipToCity, ref mainTreeWasAdded);
            xmlHelper.AppendValueElement(shipToNode, RequestValueId.ShipToState, ref mainTreeWasAdded);
            xmlHelper.AppendValueElement(shipToNode, RequestValueId.ShipToZip, ref mainTreeWasAdded);
            xmlHelper.AppendValueElement(shipToNode, RequestValueId.ShipToCountry, ref mainTreeWasAdded);

            if (mainTreeWasAdded == true)
            {
                nodeParent.AppendChild(shipToNode);
                treeWasAdded = true;
            }
        }
    }
}
