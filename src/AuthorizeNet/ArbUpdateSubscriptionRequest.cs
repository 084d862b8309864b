/*
 * Builds the update-subscription request. Initialize takes the shared subscription schema, adds
 * SubscriptionId, and starts an empty value set over it. EmitRequestNodes writes merchant
 * authentication, reference id and subscription id, then hands this request to the helper for the
 * subscription tree. Enum values are written as the helper's gateway text.
 */
using System.Xml;

using BraneLia.BillIt.Common;

namespace BraneLia.BillIt.AuthorizeNet
{
    internal class ArbUpdateSubscriptionRequest : ArbRequestBase
    {
        private ArbSubscriptionRequestHelper helper = null;

        internal ArbUpdateSubscriptionRequest() : base(ArbRootElementConstants.ARBUpdateSubscriptionRequest)
        {
            helper = new ArbSubscriptionRequestHelper();
        }

        // Call this method before calling any others.
        // It will ensure the object is properly initialized to
        // perform its duties.
        public override void Initialize()
        {
            base.Initialize();

            // The schema is built once. A later Initialize keeps it but replaces Values,
            // discarding any values set before. The null check also keeps SubscriptionId from
            // being added twice, which would throw.
            if (Schema == null)
            {
                Schema = ArbSubscriptionRequestHelper.CreateSubscriptionSchema();
                Schema.Add(RequestValueId.SubscriptionId, new RequestValueDescriptor(RequestValueId.SubscriptionId, ArbXmlConstants.subscriptionId));
            }

            Values = new RequestValues(Schema);
        }

        protected override void EmitRequestNodes(XmlNode nodeParent)
        {
            bool treeWasAdded = false;

            EmitMerchantAuthentication(nodeParent);

            // The reference id and subscription id are written before the subscription element
            // because the helper appends its tree last.
            AppendValueElement(nodeParent, RequestValueId.SubscriptionReferenceId, ref treeWasAdded);
            AppendValueElement(nodeParent, RequestValueId.SubscriptionId, ref treeWasAdded);

            // Passing this lets the helper create elements in this request's document and read
            // this request's values.
            helper.EmitSubscriptionNodes(this, nodeParent);
        }

        protected override string MapEnumToXmlDataString(RequestValueId id, object value)
        {
            // The boxed enum is unboxed to int to look up its text; an unmapped value becomes an
            // empty string.
            return helper.GetXmlTextForEnumValue(id, (int)value);
        }        
    }
}
