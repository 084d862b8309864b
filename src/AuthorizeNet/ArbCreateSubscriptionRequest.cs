/*
 * Builds the create-subscription XML in three steps. Initialize must run first, because the base
 * SetProperty reads Schema and Values. SetProperty then turns each value into text, using the
 * helper for enum values. RequestText finally calls EmitRequestNodes, which writes authentication
 * and refId and hands the rest to the helper.
 */
using System.Xml;

using BraneLia.BillIt.Common;

namespace BraneLia.BillIt.AuthorizeNet
{
    /// <summary>
    /// Builds the ARBCreateSubscriptionRequest XML from the shared subscription schema and leaves
    /// the subscription body to the helper.
    /// </summary>
    internal class ArbCreateSubscriptionRequest : ArbRequestBase
    {
        private ArbSubscriptionRequestHelper helper = null;

        internal ArbCreateSubscriptionRequest() : base(ArbRootElementConstants.ARBCreateSubscriptionRequest)
        {
            helper = new ArbSubscriptionRequestHelper();
        }

        public override void Initialize()
        {
            base.Initialize();

            // Clear calls Initialize again. Then Schema is kept and only Values is rebuilt, so
            // values set before are dropped.
            if (Schema == null)
            {
                Schema = ArbSubscriptionRequestHelper.CreateSubscriptionSchema();
            }

            Values = new RequestValues(Schema);
        }

        protected override void EmitRequestNodes(XmlNode nodeParent)
        {
            bool treeWasAdded = false;

            // Elements go into the XML in the order of these calls: merchantAuthentication, refId,
            // then the subscription body.
            EmitMerchantAuthentication(nodeParent);

            AppendValueElement(nodeParent, RequestValueId.SubscriptionReferenceId, ref treeWasAdded);

            helper.EmitSubscriptionNodes(this, nodeParent);
        }

        protected override string MapEnumToXmlDataString(RequestValueId id, object value)
        {
            // The value is unboxed as an int, so it must be an int or an enum whose underlying
            // type is int.
            return helper.GetXmlTextForEnumValue(id, (int)value);
        }
    }
}
