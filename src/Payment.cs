/*
 * Collects the fields of one payment request, exposes them to .NET callers directly and to COM
 * through the explicit IPayment members, and sends them through a billing service chosen by the
 * parent BillIt's ServiceProvider. Scalar values live in a PropertyHelper keyed by RequestValueId,
 * while the bill-to and ship-to addresses, the order line items and the tax, freight and duty
 * amount lists each keep their own values. When the payment is submitted or RequestText is read,
 * the IBillingRequest is cleared and refilled from all of these holders by SetRequestValues. A
 * Submit that succeeds locks every holder through SetState. Reset unlocks them and replaces the
 * request, and Clear also wipes the values but keeps the merchant id, transaction key and test
 * mode.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using BraneLia.BillIt.Common;

namespace BraneLia.BillIt
{
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ProgId("BraneLia.BillIt.Payment")]
    [System.Runtime.InteropServices.ComVisible(true)] 
    [Guid("6C72CAFB-EC92-4295-8DAD-47B31AEC0DAA")]
    public class Payment : BraneLia.BillIt.Interop.IPayment
    {
        /// <summary>
        /// Owning BillIt. It supplies the service provider, the license state and the credentials,
        /// and Clear calls back into it to apply payment defaults.
        /// </summary>
        BillIt          parent;
        /// <summary>
        /// Holds every scalar request value by RequestValueId. It is built from the constraints of
        /// the request created in the constructor.
        /// </summary>
        PropertyHelper  helper;
        /// <summary>
        /// Kept outside the helper, so it is not part of the request values. SubmitRequest copies
        /// it into request.GatewayUri on each submit, and it may be null.
        /// </summary>
        Uri             gatewayUrl;
        /// <summary>
        /// Fixed at construction. Reset applies it again to each new request it creates.
        /// </summary>
        bool            isCPPayment;

        /// <summary>
        /// Response from the last submit. It is null before any submit, while a submit is in
        /// progress, and after Reset or Clear.
        /// </summary>
        Response        response;

        /// <summary>
        /// Both addresses share the request constraints and write to their own BillTo or ShipTo
        /// value ids.
        /// </summary>
        Address         customerBillTo;
        Address         customerShipTo;

        OrderLineItemsArray     orderLineItems;

        /// <summary>
        /// Each of the three lists is bound to its own four value ids in the constructor.
        /// </summary>
        ExtendedAmountsArray    extendedTax;
        ExtendedAmountsArray    extendedFreight;
        ExtendedAmountsArray    extendedDuty;

        /// <summary>
        /// Checked first by SubmitRequest. Internal code sets it through CanSubmit to block a
        /// payment from being sent.
        /// </summary>
        bool    canSubmit;
        /// <summary>
        /// Changed only by SetState. While true, SubmitRequest and CopyBillToToShipTo throw
        /// InvalidOperationException.
        /// </summary>
        bool    isSubmitted;

        /// <summary>
        /// The service is created once per Payment, while Reset replaces the request.
        /// </summary>
        IBillingService service     =   null;
        IBillingRequest request     =   null;

        /// <summary>
        /// Opaque caller data. SetRequestValues never writes it into the request. It starts as an
        /// empty string, and Clear sets it to Defaults.UserData.
        /// </summary>
        object          userData    =   String.Empty;

        /// <summary>
        /// The order of steps matters: the request must be created and initialized before the
        /// helper and the sub-objects are built from its constraints, and the credentials are
        /// written before any caller can read them.
        /// </summary>
        internal Payment(BillIt parent, bool isCPPayment)
        {
            response        =   null;
            canSubmit       =   true;

            this.isCPPayment = isCPPayment;
            this.parent = parent;

            // The service depends on the parent's ServiceProvider as read at construction. A later
            // change on the parent does not affect this payment.
            service     =   BraneLia.BillIt.Common.ServiceProviderFactory.CreateService(Parent.ServiceProvider);

            request     =   service.CreateRequest(BraneLia.BillIt.Common.ServiceRequestType.Payment, false);
            // The card-present flag is set before Initialize so the initialization can take it
            // into account. Here it is set only when it is true.
            if (this.isCPPayment) {
            	request.SetMetaValue (MetaValueId.IsCardPresentPayment, true);
            }
            request.Initialize();

            // The helper is built after Initialize so that it uses the constraints of the
            // initialized request.
            helper      =   new PropertyHelper(request.Constraints);

            // A default gateway is filled in here only when the license key is not valid. With a
            // valid key, gatewayUrl starts as null until GatewayUrl is set.
            if (!Parent.LicenseKeyIsValid)
            {
                if (Parent.TestMode)
                {
                    gatewayUrl    =   request.DefaultLiveGateway;
                }
                else
                {
                    gatewayUrl    =   request.DefaultTestGateway;
                }
            }

            // Test mode and credentials are copied from the parent into the helper, so they become
            // ordinary request values. Clear saves and restores exactly these three.
            helper.Values[RequestValueId.TestMode]          =   this.parent.TestMode;
            helper.Values[RequestValueId.MerchantId]        =   this.parent.MerchantId;
            helper.Values[RequestValueId.TransactionKey]    =   this.parent.TransactionKey;

            // Constraints reads request.Constraints, so each address validates against the same
            // request that the helper uses.
            customerBillTo  =   new Address(this.parent, this, Constraints);
            customerBillTo.SetValueIds( RequestValueId.BillToFirstName,
                                        RequestValueId.BillToLastName,
                                        RequestValueId.BillToCompany,
                                        RequestValueId.BillToAddress,
                                        RequestValueId.BillToCity,
                                        RequestValueId.BillToState,
                                        RequestValueId.BillToZip,
                                        RequestValueId.BillToCountry);

            customerShipTo  =   new Address(this.parent, this, Constraints);
            customerShipTo.SetValueIds( RequestValueId.ShipToFirstName,
                                        RequestValueId.ShipToLastName,
                                        RequestValueId.ShipToCompany,
                                        RequestValueId.ShipToAddress,
                                        RequestValueId.ShipToCity,
                                        RequestValueId.ShipToState,
                                        RequestValueId.ShipToZip,
                                        RequestValueId.ShipToCountry);

            // The line items receive this payment rather than the constraints, so they reach the
            // request through it.
            orderLineItems  =   new OrderLineItemsArray(this);

            // The four ids per list are the group id, then the name, description and amount ids.
            // The same pattern is repeated below for freight and duty.
            extendedTax     =   new ExtendedAmountsArray(this, ExtendedAmountType.Tax);
            extendedTax.SetValueIds( RequestValueId.Tax,
                                     RequestValueId.TaxName,
                                     RequestValueId.TaxDescription,
                                     RequestValueId.TaxAmount);

            extendedFreight =   new ExtendedAmountsArray(this, ExtendedAmountType.Freight);
            extendedFreight.SetValueIds( RequestValueId.Freight,
                                         RequestValueId.FreightName,
                                         RequestValueId.FreightDescription,
                                         RequestValueId.FreightAmount);

            extendedDuty    =   new ExtendedAmountsArray(this, ExtendedAmountType.Duty);
            extendedDuty.SetValueIds( RequestValueId.Duty,
                                      RequestValueId.DutyName,
                                      RequestValueId.DutyDescription,
                                      RequestValueId.DutyAmount);


            // A new payment starts unlocked and can be submitted.
            isSubmitted  =   false;

        }

        /// <summary>
        /// Creates a payment that is not card-present. The card-present meta value is then not set
        /// on the first request.
        /// </summary>
        internal Payment(BillIt parent)
            : this(parent, false)
        {

        }

        /// <summary>
        /// Hidden from COM. COM callers reach the parent through IPayment.Parent, which returns it
        /// as IBillIt.
        /// </summary>
        [ComVisible(false)]
        public BillIt               Parent
        {
            get
            {
                return parent;
            }
        }

        /// <summary>
        /// Reading this has a side effect: CreateRequestText clears the request and refills it from
        /// the current values each time.
        /// </summary>
        public string               RequestText
        {
            get
            {
                return CreateRequestText();
            }
        }

        [ComVisible(false)]
        public Response             Response
        {
            get
            {
                return response;
            }
        }

        /// <summary>
        /// Only internal code can change test mode. The setter writes into the helper, and the
        /// GatewayUrl setter reads the value back from there.
        /// </summary>
        [ComVisible(false)]
        public bool                 TestMode
        {
            get
            {
                return (bool) helper.GetValue(RequestValueId.TestMode, false);
            }
            internal set 
            {
                helper.SetValue(RequestValueId.TestMode, value);
            }
        }

        /// <summary>
        /// The URL is stored as given. SubmitRequest reads this property at submit time.
        /// </summary>
        public Uri                  GatewayUrl
        {
            get 
            {
                return gatewayUrl;
            }
            set 
            {
                // Without a valid license and with TestMode false, the only accepted value is one
                // equal to the request's DefaultTestGateway. The two are compared on the absolute
                // URI, safely unescaped, with the invariant culture. Every other value raises
                // InvalidOperationException and leaves gatewayUrl unchanged.
                if (!Parent.LicenseKeyIsValid && !TestMode && (0 != Uri.Compare(value, request.DefaultTestGateway, UriComponents.AbsoluteUri, UriFormat.SafeUnescaped, StringComparison.InvariantCulture)))
                {
                    throw new InvalidOperationException("License key is not installed or not valid.  Cannot change the GatewayUrl if TestMode is true.");
                }

                gatewayUrl = value;
            }
        }

        /// <summary>
        /// Internal setter only. The value comes from the parent in the constructor, or is restored
        /// by Clear.
        /// </summary>
        [ComVisible(false)]
        public string               MerchantId
        {
            get
            {
                return (string) helper.GetValue(RequestValueId.MerchantId, String.Empty);
            }
            internal set
            {
                helper.SetValue(RequestValueId.MerchantId, value);
            }
        }

        [ComVisible(false)]
        public string               TransactionKey
        {
            get
            {
                return (string) helper.GetValue(RequestValueId.TransactionKey, String.Empty);
            }
            internal set
            {
                helper.SetValue(RequestValueId.TransactionKey, value);
            }
        }

        /// <summary>
        /// Reads 120 when no value has been set.
        /// </summary>
        [ComVisible(false)]
        public int                  DuplicateCheckTimeout
        {
            get
            {
                return (int) helper.GetValue(RequestValueId.DuplicateCheckTimeout, 120);
            }
            set
            {
                helper.SetValue(RequestValueId.DuplicateCheckTimeout, value);
            }
        }

        [ComVisible(false)]
        public decimal              Amount
        {
            get
            {
                // An unset Amount reads as 0.0.
                return (decimal) helper.GetValue(RequestValueId.Amount, 0.0m);
            }
            set
            {
                helper.SetValue(RequestValueId.Amount, value);
            }
        }

        [ComVisible(false)]
        public string               CurrencyCode
        {
            get
            {
                return (string) helper.GetValue(RequestValueId.CurrencyCode, String.Empty);
            }
            set 
            {
                helper.SetValue(RequestValueId.CurrencyCode, value);
            }
        }

        /// <summary>
        /// An unset request type reads as AuthorizeAndCapture, so a payment with no type chosen is
        /// reported as that type.
        /// </summary>
        [ComVisible(false)]
        public PaymentRequestType   RequestType
        {
            get
            {
                return (PaymentRequestType) helper.GetValue(RequestValueId.RequestType, PaymentRequestType.AuthorizeAndCapture);
            }
            set
            {
                helper.SetValue(RequestValueId.RequestType, value);
            }
        }

        /// <summary>
        /// An unset method reads as CreditCard. The bank and eCheck values below are stored
        /// whichever method is chosen.
        /// </summary>
        [ComVisible(false)]
        public PaymentMethod        PaymentMethod
        {
            get
            {
                return (PaymentMethod) helper.GetValue(RequestValueId.PaymentMethod, PaymentMethod.CreditCard);
            }
            set 
            {
                helper.SetValue(RequestValueId.PaymentMethod, value);
            }
        }

        [ComVisible(false)]
        public string               TransactionId
        {
            get
            {
                return (string) helper.GetValue(RequestValueId.TransactionId, String.Empty);
            }
            set
            {
                helper.SetValue(RequestValueId.TransactionId, value);
            }
        }

        [ComVisible(false)]
        public string               AuthorizationCode
        {
            get
            {
                return (string) helper.GetValue(RequestValueId.AuthorizationCode, String.Empty);
            }
            set
            {
                helper.SetValue(RequestValueId.AuthorizationCode, value);
            }
        }

        [ComVisible(false)]
        public bool                 IsRecurringBilling
        {
            get
            {
                return (bool) helper.GetValue(RequestValueId.IsRecurringBilling, false);
            }
            set
            {
                helper.SetValue(RequestValueId.IsRecurringBilling, value);
            }
        }

        [ComVisible(false)]
        public string               CreditCardNumber
        {
            get
            {
                return (string) helper.GetValue(RequestValueId.CreditCardNumber, String.Empty);
            }
            set
            {
                helper.SetValue(RequestValueId.CreditCardNumber, value);
            }
        }

        /// <summary>
        /// DateTime.MinValue marks an expiration that has not been set.
        /// </summary>
        [ComVisible(false)]
        public DateTime             CreditCardExpiration
        {
            get
            {
                return (DateTime) helper.GetValue(RequestValueId.CreditCardExpiration, DateTime.MinValue);
            }
            set
            {
                helper.SetValue(RequestValueId.CreditCardExpiration, value);
            }
        }

        [ComVisible(false)]
        public string               CreditCardCode
        {
            get
            {
                return (string) helper.GetValue(RequestValueId.CreditCardCode, String.Empty);
            }
            set 
            {
                helper.SetValue(RequestValueId.CreditCardCode, value);
            }
        }

        [ComVisible(false)]
        public string               CreditCardAuthenticationIndicator
        {
            get
            {
                return (string) helper.GetValue(RequestValueId.CreditCardAuthenticationIndicator, String.Empty);
            }
            set
            {
                helper.SetValue(RequestValueId.CreditCardAuthenticationIndicator, value);
            }
        }

        [ComVisible(false)]
        public string               CreditCardAuthenticationValue
        {
            get
            {
                return (string) helper.GetValue(RequestValueId.CreditCardAuthenticationValue, String.Empty);
            }
            set
            {
                helper.SetValue(RequestValueId.CreditCardAuthenticationValue, value);
            }
        }
        
        [ComVisible(false)]
        public string               BankRoutingNumber
        {
            get
            {
                return (string) helper.GetValue(RequestValueId.BankRoutingNumber, String.Empty);
            }
            set
            {
                helper.SetValue(RequestValueId.BankRoutingNumber, value);
            }
        }

        [ComVisible(false)]
        public string               BankAccountNumber
        {
            get
            {
                return (string) helper.GetValue(RequestValueId.BankAccountNumber, String.Empty);
            }
            set
            {
                helper.SetValue(RequestValueId.BankAccountNumber, value);
            }
        }

        /// <summary>
        /// Reads Checking when unset.
        /// </summary>
        [ComVisible(false)]
        public BankAccountType      BankAccountType
        {
            get
            {
                return (BankAccountType) helper.GetValue(RequestValueId.BankAccountType, BankAccountType.Checking);
            }
            set
            {
                helper.SetValue(RequestValueId.BankAccountType, value);
            }
        }

        [ComVisible(false)]
        public string               BankName
        {
            get
            {
                return (string) helper.GetValue(RequestValueId.BankName, String.Empty);
            }
            set 
            {
                helper.SetValue(RequestValueId.BankName, value);
            }
        }
 
        [ComVisible(false)]
        public string               BankNameOnAccount
        {
            get
            {
                return (string) helper.GetValue(RequestValueId.BankNameOnAccount, String.Empty);
            }
            set 
            {
                helper.SetValue(RequestValueId.BankNameOnAccount, value);
            }
        }
        
        /// <summary>
        /// Reads WEB when unset.
        /// </summary>
        [ComVisible(false)]
        public ECheckType           ECheckType
        {
            get
            {
                return (ECheckType) helper.GetValue(RequestValueId.ECheckType, ECheckType.WEB);
            }
            set
            {
                helper.SetValue(RequestValueId.ECheckType, value);
            }
        }

        [ComVisible(false)]
        public string               MerchantEmail
        {
            get
            {
                return (string) helper.GetValue(RequestValueId.MerchantEmail, String.Empty);
            }
            set 
            {
                helper.SetValue(RequestValueId.MerchantEmail, value);
            }
        }

        [ComVisible(false)]
        public string               CustomerId
        {
            get
            {
                return (string) helper.GetValue(RequestValueId.CustomerId, String.Empty);
            }
            set
            {
                helper.SetValue(RequestValueId.CustomerId, value);
            }
        }

        /// <summary>
        /// Reads Individual when unset.
        /// </summary>
        [ComVisible(false)]
        public CustomerType         CustomerType
        {
            get
            {
                return (CustomerType) helper.GetValue(RequestValueId.CustomerType, CustomerType.Individual);
            }
            set
            {
                helper.SetValue(RequestValueId.CustomerType, value);
            }
        }

        /// <summary>
        /// Returns the live Address object, so a caller's edits go straight into this payment.
        /// There is no setter.
        /// </summary>
        [ComVisible(false)]
        public Address              CustomerBillTo
        {
            get
            {
                return customerBillTo;
            }
        }

        [ComVisible(false)]
        public Address              CustomerShipTo
        {
            get
            {
                return customerShipTo;
            }
        }

        [ComVisible(false)]
        public string               CustomerEmail
        {
            get
            {
                return (string) helper.GetValue(RequestValueId.CustomerEmail, String.Empty);
            }
            set 
            {
                helper.SetValue(RequestValueId.CustomerEmail, value);
            }
        }

        /// <summary>
        /// Reads UseGatewayDefault when unset.
        /// </summary>
        [ComVisible(false)]
        public CustomerNotifyOption CustomerNotify
        {
            get
            {
                return (CustomerNotifyOption) helper.GetValue(RequestValueId.CustomerNotify, CustomerNotifyOption.UseGatewayDefault);
            }
            set
            {
                helper.SetValue(RequestValueId.CustomerNotify, value);
            }
        }

        [ComVisible(false)]
        public string               CustomerPhone
        {
            get
            {
                return (string) helper.GetValue(RequestValueId.CustomerPhoneNumber, String.Empty);
            }
            set
            {
                helper.SetValue(RequestValueId.CustomerPhoneNumber, value);
            }
        }

        [ComVisible(false)]
        public string               CustomerFax
        {
            get
            {
                return (string) helper.GetValue(RequestValueId.CustomerFaxNumber, String.Empty);
            }
            set
            {
                helper.SetValue(RequestValueId.CustomerFaxNumber, value);
            }
        }

        [ComVisible(false)]
        public string               CustomerIP
        {
            get
            {
                return (string) helper.GetValue(RequestValueId.CustomerIP, String.Empty);
            }
            set
            {
                helper.SetValue(RequestValueId.CustomerIP, value);
            }
        }

        [ComVisible(false)]
        public string               CustomerTaxId
        {
            get
            {
                return (string) helper.GetValue(RequestValueId.CustomerTaxId, String.Empty);
            }
            set
            {
                helper.SetValue(RequestValueId.CustomerTaxId, value);
            }
        }

        [ComVisible(false)]
        public string               CustomerDriversLicenseNumber
        {
            get
            {
                return (string) helper.GetValue(RequestValueId.CustomerDriversLicenseNumber, String.Empty);
            }
            set
            {
                helper.SetValue(RequestValueId.CustomerDriversLicenseNumber, value);
            }
        }

        [ComVisible(false)]
        public string               CustomerDriversLicenseState
        {
            get
            {
                return (string) helper.GetValue(RequestValueId.CustomerDriversLicenseState, String.Empty);
            }
            set
            {
                helper.SetValue(RequestValueId.CustomerDriversLicenseState, value);
            }
        }

        /// <summary>
        /// DateTime.MinValue means no date of birth has been set.
        /// </summary>
        [ComVisible(false)]
        public DateTime             CustomerDriversLicenseDOB
        {
            get
            {
                return (DateTime) helper.GetValue(RequestValueId.CustomerDriversLicenseDateOfBirth, DateTime.MinValue);
            }
            set
            {
                helper.SetValue(RequestValueId.CustomerDriversLicenseDateOfBirth, value);
            }
        }
   
        [ComVisible(false)]
        public string               OrderInvoiceNumber
        {
            get
            {
                return (string) helper.GetValue(RequestValueId.OrderInvoiceNumber, String.Empty);
            }
            set 
            {
                helper.SetValue(RequestValueId.OrderInvoiceNumber, value);
            }
        }

        [ComVisible(false)]
        public string               OrderDescription
        {
            get
            {
                return (string) helper.GetValue(RequestValueId.OrderDescription, String.Empty);
            }
            set
            {
                helper.SetValue(RequestValueId.OrderDescription, value);
            }
        }

        /// <summary>
        /// The same live collection each time. Clear empties it in place rather than replacing it.
        /// </summary>
        [ComVisible(false)]
        public OrderLineItemsArray  OrderLineItems
        {
            get
            {
                return orderLineItems;
            }
        }

        [ComVisible(false)]
        public string               PurchaseOrderNumber
        {
            get
            {
                return (string) helper.GetValue(RequestValueId.PurchaseOrderNumber, String.Empty);
            }
            set 
            {
                helper.SetValue(RequestValueId.PurchaseOrderNumber, value);
            }
        }
        
        [ComVisible(false)]
        public bool                 IsTaxExempt
        {
            get
            {
                return (bool) helper.GetValue(RequestValueId.IsTaxExempt, false);
            }
            set
            {
                helper.SetValue(RequestValueId.IsTaxExempt, value);
            }
        }

        /// <summary>
        /// Tax, Freight and Duty each return the list that was bound to its value ids in the
        /// constructor.
        /// </summary>
        [ComVisible(false)]
        public ExtendedAmountsArray     Tax
        {
            get
            {
                return extendedTax;
            }
        }

        [ComVisible(false)]
        public ExtendedAmountsArray     Freight
        {
            get
            {
                return extendedFreight;
            }
        }

        [ComVisible(false)]
        public ExtendedAmountsArray     Duty
        {
            get
            {
                return extendedDuty;
            }
        }

        /// <summary>
        /// Any object is accepted, including null. It is stored only on this payment and copied by
        /// CopyTo.
        /// </summary>
        [ComVisible(false)]
        public object                   UserData
        {
            get
            {
                return userData;
            }
            set
            {
                userData    =   value;
            }
        }

        /// <summary>
        /// Reads Retail when unset.
        /// </summary>
        [ComVisible(false)]
        public MarketType               MarketType
        {
            get
            {
                return (MarketType) helper.GetValue(RequestValueId.MarketType, MarketType.Retail);
            }
            set
            {
                helper.SetValue(RequestValueId.MarketType, value);
            }
        }

        /// <summary>
        /// Reads Unknown when unset.
        /// </summary>
        [ComVisible(false)]
        public DeviceType               DeviceType
        {
            get
            {
                return (DeviceType) helper.GetValue(RequestValueId.DeviceType, DeviceType.Unknown);
            }
            set
            {
                helper.SetValue(RequestValueId.DeviceType, value);
            }
        }

        [ComVisible(false)]
        public string               UserRef
        {
            get
            {
                return (string) helper.GetValue(RequestValueId.UserRef, String.Empty);
            }
            set
            {
                helper.SetValue(RequestValueId.UserRef, value);
            }
        }

        /// <summary>
        /// The getter returns the stored value, which has already had its sentinels stripped by the
        /// setter.
        /// </summary>
        [ComVisible(false)]
        public string               Track1
        {
            get
            {
                return (string) helper.GetValue(RequestValueId.Track1, String.Empty);
            }
            set
            {
                // Track 1 uses '%' as its start sentinel and '?' as its end sentinel. For example,
                // "%B1?" is stored as "B1". A null value makes the strip fail, because it reads
                // value.Length.
                helper.SetValue(RequestValueId.Track1, RemoveTrackDataSentinels(value, '%', '?'));
            }
        }

        [ComVisible(false)]
        public string Track2
        {
            get
            {
                return (string) helper.GetValue(RequestValueId.Track2, String.Empty);
            }
            set
            {
                // Track 2 uses ';' as its start sentinel and '?' as its end sentinel.
                helper.SetValue(RequestValueId.Track2, RemoveTrackDataSentinels(value, ';', '?'));
            }
        }

        /// <summary>
        /// Submits the payment and then locks every value. A BillItInternalException is swallowed:
        /// the method returns null and the payment stays unlocked, so values can still be changed
        /// and the submit retried. Any other exception reaches the caller, including the
        /// InvalidOperationException raised when CanSubmit is false or the payment was already
        /// submitted.
        /// </summary>
        [ComVisible(false)]
        public Response     Submit()
        {
            // Stays null when a BillItInternalException is caught, and that null is what callers
            // see.
            Response retval =   null;

            try
            {
                retval  =   SubmitRequest();
                // Reached only when SubmitRequest returns normally, so a failed submit never locks
                // the values.
                SetState(true);
            }
            catch (BillItInternalException)
            {;}

            return retval;
        }

        /// <summary>
        /// Adds the totals of the selected groups, starting from 0. For example, line items 10.00,
        /// tax 1.50 and freight 2.00 with duty excluded give 13.50. The Amount property is neither
        /// read nor changed here.
        /// </summary>
        [ComVisible(false)]
        public decimal CalculateTotalAmount(bool includeOrderLineItems, bool includeTax, bool includeFreight, bool includeDuty)
        {
            decimal retval  =   0.0m;

            if (includeOrderLineItems)
            {
                retval  +=  OrderLineItems.TotalAmount;
            }

            if (includeTax)
            {
                retval  +=  Tax.TotalAmount;
            }

            if (includeFreight)
            {
                retval  +=  Freight.TotalAmount;
            }

            if (includeDuty)
            {
                retval  +=  Duty.TotalAmount;
            }

            return retval;
        }

        [ComVisible(false)]
        public void                     CopyBillToToShipTo()
        {
            // The try catches only BillItInternalException. The InvalidOperationException thrown
            // below therefore reaches the caller.
            try
            {
                if (!isSubmitted)
                {
                    // Copies into the existing ship-to object, so references held by callers to
                    // CustomerShipTo stay valid.
                    customerBillTo.CopyValuesTo(customerShipTo);
                }
                else 
                {
                    throw new InvalidOperationException("Cannot change values after request has been submitted.");
                }
            }
            catch (BillItInternalException)
            {;}
        }

        /// <summary>
        /// Wipes every value except the credentials and test mode, unlocks the payment, and then
        /// lets the parent apply its payment defaults.
        /// </summary>
        [ComVisible(false)]
        public void                     Clear()
        {
            try
            {
                // These are read before helper.Clear, which would otherwise remove them. The casts
                // assume the three ids hold a string, a string and a bool.
                string      savedKey    =   (string)    helper.Values[RequestValueId.TransactionKey];
                string      savedId     =   (string)    helper.Values[RequestValueId.MerchantId];
                bool        savedMode   =   (bool)      helper.Values[RequestValueId.TestMode];

                // After Clear the gateway is null. This differs from the constructor, which may
                // fill in a default gateway.
                gatewayUrl  =   null;
                helper.Clear();

                customerBillTo.Clear();
                customerShipTo.Clear();

                extendedTax.Clear();
                extendedFreight.Clear();
                extendedDuty.Clear();

                orderLineItems.Clear();

                userData    =   Defaults.UserData;

                // The saved values are written back through Values, the same indexer the
                // constructor uses.
                helper.Values[RequestValueId.TransactionKey]    =   savedKey;
                helper.Values[RequestValueId.MerchantId]        =   savedId;
                helper.Values[RequestValueId.TestMode]          =   savedMode;

                // Reset clears the response, unlocks every holder and replaces the request. A
                // BillItInternalException raised inside it is caught there and does not stop
                // Clear.
                Reset();

                // Runs last, so the parent's defaults apply on top of the cleared values and the
                // restored credentials.
                Parent.InitializePaymentDefaults(this);
            }
            catch (BillItInternalException)
            {;}
        }

        /// <summary>
        /// Keeps every value but unlocks them and starts a fresh request, so the same payment can
        /// be submitted again.
        /// </summary>
        [ComVisible(false)]
        public void                     Reset()
        {
            try 
            {
                // The previous Response is dropped, so Response reads null until the next submit.
                response        = null;

                // The holders are unlocked before the request is replaced. If creating the request
                // fails, the payment stays unlocked and keeps its old request.
                SetState(false);

                // As in the constructor, the card-present flag is set before Initialize.
                request         = service.CreateRequest(ServiceRequestType.Payment, false);
                // Unlike the constructor, this sets the meta value whether it is true or false.
                request.SetMetaValue(MetaValueId.IsCardPresentPayment, isCPPayment);
                request.Initialize();
            }
            catch (BillItInternalException)
            {;}
        }

        #region IPayment Members
				
		/// <summary>
		/// COM-facing versions of the public members. Each one delegates to the .NET member and
		/// converts enums to int and the Uri to string.
		/// </summary>
		BraneLia.BillIt.Interop.IBillIt    BraneLia.BillIt.Interop.IPayment.Parent
        {
            get
            {
                return Parent;
            }
        }
        
		string                  BraneLia.BillIt.Interop.IPayment.RequestText
        {
            get
            {
                return RequestText;
            }
        }
        
		BraneLia.BillIt.Interop.IResponse  BraneLia.BillIt.Interop.IPayment.Response
        {
            get
            {
                return Response;
            }
        }
        
		bool                    BraneLia.BillIt.Interop.IPayment.TestMode
        {
            get
            {
                return TestMode;
            }
        }
        
		string                  BraneLia.BillIt.Interop.IPayment.GatewayUrl
        {
            get
            {
                // COM receives an empty string instead of null when no gateway is set.
                return (null == GatewayUrl) ? String.Empty : GatewayUrl.ToString();
            }
            set
            {
                // new Uri throws for a null, empty or relative string before the setter's license
                // check ever runs.
                GatewayUrl  =   new Uri(value);
            }
        }
        
		string                  BraneLia.BillIt.Interop.IPayment.MerchantId
        {
            get
            {
                return MerchantId;
            }
        }
        
		string                  BraneLia.BillIt.Interop.IPayment.TransactionKey
        {
            get
            {
                return TransactionKey;
            }
        }
        
		int                     BraneLia.BillIt.Interop.IPayment.DuplicateCheckTimeout
        {
            get
            {
                return DuplicateCheckTimeout;
            }
            set
            {
                DuplicateCheckTimeout   =   value;
            }
        }
        
		decimal                 BraneLia.BillIt.Interop.IPayment.Amount
        {
            get
            {
                return Amount;
            }
            set
            {
                Amount  =   value;
            }
        }
        
		string                  BraneLia.BillIt.Interop.IPayment.CurrencyCode
        {
            get
            {
                return CurrencyCode;
            }
            set
            {
                CurrencyCode    =   value;
            }
        }
        
		/// <summary>
		/// The int is cast to the enum without checking that the value is defined. The same holds
		/// for every int-typed member below.
		/// </summary>
		int                     BraneLia.BillIt.Interop.IPayment.RequestType
        {
            get
            {
                return (int) RequestType;
            }
            set
            {
                RequestType =   (PaymentRequestType) value;
            }
        }
        
		int                     BraneLia.BillIt.Interop.IPayment.PaymentMethod
        {
            get
            {
                return (int) PaymentMethod;
            }
            set
            {
                PaymentMethod =   (PaymentMethod) value;
            }
        }
        
		string                  BraneLia.BillIt.Interop.IPayment.TransactionId
        {
            get
            {
                return TransactionId;
            }
            set
            {
                TransactionId   = value;
            }
        }
        
		string                  BraneLia.BillIt.Interop.IPayment.AuthorizationCode
        {
            get
            {
                return AuthorizationCode;
            }
            set
            {
                AuthorizationCode   = value;
            }
        }
        
		bool                    BraneLia.BillIt.Interop.IPayment.IsRecurringBilling
        {
            get
            {
                return IsRecurringBilling;
            }
            set
            {
                IsRecurringBilling  =   value;
            }
        }
        
		string                  BraneLia.BillIt.Interop.IPayment.CreditCardNumber
        {
            get
            {
                return CreditCardNumber;
            }
            set
            {
                CreditCardNumber    =   value;
            }
        }
        
		DateTime                BraneLia.BillIt.Interop.IPayment.CreditCardExpiration
        {
            get
            {
                return CreditCardExpiration;
            }
            set
            {
                CreditCardExpiration    =   value;
            }
        }
        
		string                  BraneLia.BillIt.Interop.IPayment.CreditCardCode
        {
            get
            {
                return CreditCardCode;
            }
            set
            {
                CreditCardCode  =   value;
            }
        }
        
		string                  BraneLia.BillIt.Interop.IPayment.CreditCardAuthenticationIndicator
        {
            get
            {
                return CreditCardAuthenticationIndicator;
            }
            set
            {
                CreditCardAuthenticationIndicator   =   value;
            }
        }
        
		string                  BraneLia.BillIt.Interop.IPayment.CreditCardAuthenticationValue
        {
            get
            {
                return CreditCardAuthenticationValue;
            }
            set
            {
                CreditCardAuthenticationValue   =   value;
            }
        }
        
		string                  BraneLia.BillIt.Interop.IPayment.BankRoutingNumber
        {
            get
            {
                return BankRoutingNumber;
            }
            set
            {
                BankRoutingNumber   =   value;
            }
        }
        
		string                  BraneLia.BillIt.Interop.IPayment.BankAccountNumber
        {
            get
            {
                return BankAccountNumber;
            }
            set
            {
                BankAccountNumber   =   value;
            }
        }
        
		int                     BraneLia.BillIt.Interop.IPayment.BankAccountType
        {
            get
            {
                return (int) BankAccountType;
            }
            set
            {
                BankAccountType =   (BankAccountType) value;
            }
        }
        
		string                  BraneLia.BillIt.Interop.IPayment.BankName
        {
            get
            {
                return BankName;
            }
            set
            {
                BankName    =   value;
            }
        }
        
		string                  BraneLia.BillIt.Interop.IPayment.BankNameOnAccount
        {
            get
            {
                return BankNameOnAccount;
            }
            set
            {
                BankNameOnAccount   =   value;
            }
        }
        
		int                     BraneLia.BillIt.Interop.IPayment.ECheckType
        {
            get
            {
                return (int) ECheckType;
            }
            set
            {
                ECheckType  =   (ECheckType) value;
            }
        }
        
		string                  BraneLia.BillIt.Interop.IPayment.MerchantEmail
        {
            get
            {
                return MerchantEmail;
            }
            set
            {
                MerchantEmail   =   value;
            }
        }
        
		string                  BraneLia.BillIt.Interop.IPayment.CustomerId
        {
            get
            {
                return CustomerId;
            }
            set
            {
                CustomerId  =   value;
            }
        }
        
		int                     BraneLia.BillIt.Interop.IPayment.CustomerType
        {
            get
            {
                return (int) CustomerType;
            }
            set
            {
                CustomerType    =   (CustomerType) value;
            }
        }
        
		BraneLia.BillIt.Interop.IAddress   BraneLia.BillIt.Interop.IPayment.CustomerBillTo
        {
            get
            {
                return CustomerBillTo;
            }
        }
        
		BraneLia.BillIt.Interop.IAddress   BraneLia.BillIt.Interop.IPayment.CustomerShipTo
        {
            get
            {
                return CustomerShipTo;
            }
        }
        
		string                  BraneLia.BillIt.Interop.IPayment.CustomerEmail
        {
            get
            {
                return CustomerEmail;
            }
            set
            {
                CustomerEmail   =   value;
            }
        }
        
		int                     BraneLia.BillIt.Interop.IPayment.CustomerNotify
        {
            get
            {
                return (int) CustomerNotify;
            }
            set
            {
                CustomerNotify  =   (CustomerNotifyOption) value;
            }
        }
        
		string                  BraneLia.BillIt.Interop.IPayment.CustomerPhone
        {
            get
            {
                return CustomerPhone;
            }
            set
            {
                CustomerPhone   =   value;
            }
        }
        
		string                  BraneLia.BillIt.Interop.IPayment.CustomerFax
        {
            get
            {
                return CustomerFax;
            }
            set
            {
                CustomerFax =   value;
            }
        }
        
		string                  BraneLia.BillIt.Interop.IPayment.CustomerIP
        {
            get
            {
                return CustomerIP;
            }
            set
            {
                CustomerIP  =   value;
            }
        }
        
		string                  BraneLia.BillIt.Interop.IPayment.CustomerTaxId
        {
            get
            {
                return CustomerTaxId;
            }
            set
            {
                CustomerTaxId   =   value;
            }
        }
        
		string                  BraneLia.BillIt.Interop.IPayment.CustomerDriversLicenseNumber
        {
            get
            {
                return CustomerDriversLicenseNumber;
            }
            set
            {
                CustomerDriversLicenseNumber    =   value;
            }
        }
        
		string                  BraneLia.BillIt.Interop.IPayment.CustomerDriversLicenseState
        {
            get
            {
                return CustomerDriversLicenseState;
            }
            set
            {
                CustomerDriversLicenseState =   value;
            }
        }
        
		DateTime                BraneLia.BillIt.Interop.IPayment.CustomerDriversLicenseDOB
        {
            get
            {
                return CustomerDriversLicenseDOB;
            }
            set
            {
                CustomerDriversLicenseDOB   =   value;
            }
        }
        
		string                  BraneLia.BillIt.Interop.IPayment.OrderInvoiceNumber
        {
            get
            {
                return OrderInvoiceNumber;
            }
            set
            {
                OrderInvoiceNumber  =   value;
            }
        }
        
		string                  BraneLia.BillIt.Interop.IPayment.OrderDescription
        {
            get
            {
                return OrderDescription;
            }
            set
            {
                OrderDescription    =   value;
            }
        }
        
		BraneLia.BillIt.Interop.IOrderLineItems  BraneLia.BillIt.Interop.IPayment.OrderLineItems
        {
            get
            {
                return OrderLineItems;
            }
        }
        
		string                  BraneLia.BillIt.Interop.IPayment.PurchaseOrderNumber
        {
            get
            {
                return PurchaseOrderNumber;
            }
            set
            {
                PurchaseOrderNumber =   value;
            }
        }
        
		bool                    BraneLia.BillIt.Interop.IPayment.IsTaxExempt
        {
            get
            {
                return IsTaxExempt;
            }
            set
            {
                IsTaxExempt =   value;
            }
        }
        
		BraneLia.BillIt.Interop.IExtendedAmounts   BraneLia.BillIt.Interop.IPayment.Tax
        {
            get
            {
                return Tax;
            }
        }
        
		BraneLia.BillIt.Interop.IExtendedAmounts   BraneLia.BillIt.Interop.IPayment.Freight
        {
            get
            {
                return Freight;
            }
        }
        
		BraneLia.BillIt.Interop.IExtendedAmounts   BraneLia.BillIt.Interop.IPayment.Duty
        {
            get
            {
                return Duty;
            }
        }
        
		/// <summary>
		/// Reads and writes the field directly, like the .NET UserData property.
		/// </summary>
		object                  BraneLia.BillIt.Interop.IPayment.UserData
        {
            get
            {
                return userData;
            }
            set
            {
                userData    =   value;
            }
        }
        
		int                     BraneLia.BillIt.Interop.IPayment.MarketType
        {
            get
            {
                return (int) MarketType;
            }
            set
            {
                MarketType =   (MarketType) value;
            }
        }
        
		int                     BraneLia.BillIt.Interop.IPayment.DeviceType
        {
            get
            {
                return (int) DeviceType;
            }
            set
            {
                DeviceType =   (DeviceType) value;
            }
        }
        
		string                  BraneLia.BillIt.Interop.IPayment.UserRef
        {
            get
            {
                return UserRef;
            }
            set
            {
                UserRef =   value;
            }
        }
        
		string                  BraneLia.BillIt.Interop.IPayment.Track1
        {
            get
            {
                return Track1;
            }
            set
            {
                Track1  =   value;
            }
        }
        
		string                  BraneLia.BillIt.Interop.IPayment.Track2
        {
            get
            {
                return Track2;
            }
            set
            {
                Track2  =   value;
            }
        }

		/// <summary>
		/// Returns null to COM when Submit catches a BillItInternalException.
		/// </summary>
		BraneLia.BillIt.Interop.IResponse BraneLia.BillIt.Interop.IPayment.Submit()
        {
            return Submit();
        }
        
		decimal                 BraneLia.BillIt.Interop.IPayment.CalculateTotalAmount(bool IncludeOrderLineItems, bool IncludeTax, bool IncludeFreight, bool IncludeDuty)
        {
            return CalculateTotalAmount(IncludeOrderLineItems, IncludeTax, IncludeFreight, IncludeDuty);
        }
        
		void                    BraneLia.BillIt.Interop.IPayment.CopyBillToToShipTo()
        {
            CopyBillToToShipTo();
        }
        
		void                    BraneLia.BillIt.Interop.IPayment.Clear()
        {
            Clear();
        }
        
		void                    BraneLia.BillIt.Interop.IPayment.Reset()
        {
            Reset();
        }

		#endregion
   
		#region Internal methods and properties

        /// <summary>
        /// Always the current request's constraints. After Reset these belong to the new request.
        /// </summary>
        internal Dictionary<RequestValueId, RequestValueConstraint>       Constraints
		{
			get
			{
				return request.Constraints;
			}
		}
		
		/// <summary>
		/// Internal switch that SubmitRequest checks before any other step.
		/// </summary>
		internal bool                   CanSubmit
        {
            get 
            {
                return canSubmit;
            }
            set
            {
                canSubmit   =   value;
            }
        }

        /// <summary>
        /// Copies every value from this payment into target, reusing the target's existing
        /// sub-objects. The target's locked state and its request are not touched.
        /// </summary>
        internal void       CopyTo(Payment target)
        {
            target.helper.Clear();
            // The same object reference is shared, not a copy of the object.
            target.UserData     =   userData;

            // Credentials and test mode are copied along with the rest of the helper's values.
            helper.CopyTo(target.helper);

            // The URL goes through the target's GatewayUrl setter, so the license check applies to
            // the target; it runs once the target holds the copied values, its TestMode with them.
            target.GatewayUrl   =   gatewayUrl;

            // If the GatewayUrl setter above throws, these copies never run and the target is left
            // partly filled.
            customerBillTo.CopyValuesTo(target.CustomerBillTo);
            customerShipTo.CopyValuesTo(target.CustomerShipTo);

            orderLineItems.CopyTo(target.OrderLineItems);

            extendedTax.CopyTo(target.Tax);
            extendedFreight.CopyTo(target.Freight);
            extendedDuty.CopyTo(target.Duty);
        }

        /// <summary>
        /// Writes every holder's values into the given request, starting with the scalar helper and
        /// then the two addresses, the line items, and the tax, freight and duty lists. Callers
        /// clear the request first.
        /// </summary>
        internal void       SetRequestValues(IBillingRequest request)
        {
            helper.SetRequestValues(request);

            customerBillTo.SetRequestValues(request);
            customerShipTo.SetRequestValues(request);

            orderLineItems.SetRequestValues(request);

            extendedTax.SetRequestValues(request);
            extendedFreight.SetRequestValues(request);
            extendedDuty.SetRequestValues(request);

        }
		#endregion
        
        #region Private properties and methods

        /// <summary>
        /// Raises InvalidOperationException when CanSubmit is false or the payment was submitted
        /// and not Reset or Cleared since.
        /// </summary>
        private Response     SubmitRequest()
        {
            // CanSubmit is checked before the submitted state, so a blocked payment reports
            // "cannot be submitted" even if it was also already sent.
            if (!canSubmit)
            {
                throw new InvalidOperationException("This payment cannot be submitted.");
            }

            if (isSubmitted)
            {
                throw new InvalidOperationException("This payment has already been submitted.");
            }

            // Cleared before the send, so if request.Submit throws, Response reads null rather
            // than showing an old result.
            response        =   null;

            // The gateway is read from the property at submit time, so a URL set after
            // construction is honoured. It may still be null here. The request is cleared first, as
            // a read of RequestText may have filled it already.
            request.Clear();
            request.GatewayUri = this.GatewayUrl;
            SetRequestValues(request);

            // Wraps the service's raw result together with this payment. The field is set only
            // when request.Submit returns normally.
            response        =   new Response(this, request.Submit());

            return response;
        }

        /// <summary>
        /// Builds the request exactly as SubmitRequest would, but without the gateway URI, and
        /// returns the service's text for it. Nothing is sent.
        /// </summary>
        private string CreateRequestText()
        {
            request.Clear();

            SetRequestValues(request);

            return request.RequestText;
        }
        
        /// <summary>
        /// The one place where the submitted flag changes. It locks or unlocks the helper, both
        /// addresses, the line items and the three amount lists together, so all of them stay in
        /// step.
        /// </summary>
        private void        SetState(bool isSubmitted)
        {
            this.isSubmitted                    =   isSubmitted;

            helper.Locked                       =   this.isSubmitted;

            customerBillTo.Locked               =   this.isSubmitted;
            customerShipTo.Locked               =   this.isSubmitted;

            orderLineItems.SetLocked(this.isSubmitted);

            extendedTax.SetLocked(this.isSubmitted);
            extendedFreight.SetLocked(this.isSubmitted);
            extendedDuty.SetLocked(this.isSubmitted);



        }

        /// <summary>
        /// Strips one leading start sentinel and a trailing end sentinel from swiped track data.
        /// The end sentinel is found either as the last character or as the one before it; in the
        /// second case the character after it is dropped too. Examples: "%B123?" gives start 1 and
        /// end 5, the last character is '?', so end becomes 4 and the result is "B123". "%B123?X"
        /// gives end 6; 'X' is not the sentinel but the '?' before it is, so end becomes 4 and the
        /// result is again "B123". Input with no sentinels comes back whole, and an empty value
        /// comes back empty. Expects a non-null value.
        /// </summary>
        private static string RemoveTrackDataSentinels(string value, char startSentinel, char endSentinel)
        {
            // An empty value returns at once. Otherwise the indexing of data[0] below would throw.
            if (value.Length == 0)
            {
                return value;
            }

            char    [] data     = value.ToCharArray();
            // Only one leading sentinel is removed. For example, "%%B" becomes "%B".
            int     start       = data[0] == startSentinel ? 1 : 0;
            int     end         = value.Length - 1;

            // For example, with "?" on its own: start 0 and end 0, the sentinel is found, end
            // becomes -1, and the Substring length is 0, so the result is "".
            if (data[end] == endSentinel)
            {
                end--;
            }
            else if (end > 0 && data[end - 1] == endSentinel)
            {
                // This skips both the trailing character and the sentinel before it. For example,
                // in "%B?X", end 3 becomes 1.
                end -= 2;
            }

            // For example, "%B?X" gives start 1 and end 1, so the length is 1 and the result is
            // "B".
            return value.Substring(start, end - start + 1);
        }




        #endregion

    }
}
