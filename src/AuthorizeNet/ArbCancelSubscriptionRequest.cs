using System.Xml;

using BraneLia.BillIt.Common;

namespace BraneLia.BillIt.AuthorizeNet
{
    /// <summary>
    /// Builds the ARBCancelSubscriptionRequest XML: merchant authentication, refId and
    /// subscriptionId. Its schema holds only those, so every other value is dropped.
    /// </summary>
    internal class ArbCancelSubscriptionRequest : ArbRequestBase
    {
        internal ArbCancelSubscriptionRequest() : base(ArbRootElementConstants.ARBCancelSubscriptionRequest)
        {
        }

        public override void Initialize()
        {
            base.Initialize();

            if (Schema == null)
            {
                Schema = new RequestValueDescriptors();
                Schema.Add(RequestValueId.MerchantId, ArbXmlConstants.name);
                Schema.Add(RequestValueId.TransactionKey, ArbXmlConstants.transactionKey);
                Schema.Add(RequestValueId.SubscriptionReferenceId, ArbXmlConstants.refId);
                Schema.Add(RequestValueId.SubscriptionId, ArbXmlConstants.subscriptionId);
            }

            Values = new RequestValues(Schema);
        }

        protected override void EmitRequestNodes(XmlNode nodeParent)
        {
            bool treeWasAdded = false;

            EmitMerchantAuthentication(nodeParent);

            AppendValueElement(nodeParent, RequestValueId.SubscriptionReferenceId, ref treeWasAdded);
            AppendValueElement(nodeParent, RequestValueId.SubscriptionId, ref treeWasAdded);
        }

        /// <summary>
        /// The cancel schema holds no enum values, so nothing is mapped.
        /// </summary>
        protected override string MapEnumToXmlDataString(RequestValueId id, object value)
        {
            return string.Empty;
        }
    }
}
