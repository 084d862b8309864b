using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text;
using System.Xml;

using BraneLia.BillIt.Common;

namespace BraneLia.BillIt.AuthorizeNet
{
    /// <summary>
    /// The common part of the ARB requests: each value is kept as the text of its descriptor's
    /// data type, and the request is written as XML under the root element the subclass names.
    /// Subclasses build Schema and Values in Initialize and write their nodes in EmitRequestNodes.
    /// </summary>
    internal abstract class ArbRequestBase : XmlRequestBase, IBillingRequest
    {
        private string rootElementName;
        private RequestValueDescriptors schema = null;
        private Uri gatewayUri = null;

        internal ArbRequestBase(string rootElementName)
        {
            this.rootElementName = rootElementName;
        }

        public Uri GatewayUri
        {
            get { return gatewayUri; }
            set { gatewayUri = value; }
        }

        public Uri DefaultLiveGateway
        {
            get { return new Uri(ArbUris.LiveApi); }
        }

        public Uri DefaultTestGateway
        {
            get { return new Uri(ArbUris.TestApi); }
        }

        public Dictionary<RequestValueId, RequestValueConstraint> Constraints
        {
            get { return ArbRequestValueConstraints.Constraints; }
        }

        internal RequestValueDescriptors Schema
        {
            get { return schema; }
            set { schema = value; }
        }

        /// <summary>
        /// The root element carries the schema namespace as its xmlns attribute, so every element
        /// below it is read in that namespace.
        /// </summary>
        public string RequestText
        {
            get
            {
                XmlDocument = new XmlDocument();

                XmlElement root = XmlDocument.CreateElement(rootElementName);
                AppendAttribute(root, ArbSchemaConstants.xmlns, ArbSchemaConstants.ArbSchemaPath);
                XmlDocument.AppendChild(root);

                EmitRequestNodes(root);

                return XmlDocument.OuterXml;
            }
        }

        public virtual void Initialize()
        {
            gatewayUri = new Uri(ArbUris.DefaultApi);
        }

        /// <summary>
        /// Ids the schema lacks are dropped, as RequestValues.Add drops them.
        /// </summary>
        public void SetProperty(RequestValueId propertyId, object value)
        {
            RequestValueDescriptor descriptor;
            if (!schema.TryGetValue(propertyId, out descriptor))
            {
                return;
            }

            string text;
            switch (descriptor.DataType)
            {
                case RequestValueDataType.IntValue:
                    text = ((int)value).ToString(CultureInfo.InvariantCulture);
                    break;
                case RequestValueDataType.MoneyValue:
                    text = ((decimal)value).ToString(CultureInfo.InvariantCulture);
                    break;
                case RequestValueDataType.YearMonthDay:
                    text = ((DateTime)value).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    break;
                case RequestValueDataType.YearMonth:
                    text = ((DateTime)value).ToString("yyyy-MM", CultureInfo.InvariantCulture);
                    break;
                case RequestValueDataType.EnumValue:
                    text = MapEnumToXmlDataString(propertyId, value);
                    break;
                default:
                    text = (string)value;
                    break;
            }

            Values.Add(propertyId, text);
        }

        /// <summary>
        /// ARB requests have no meta values, so every one is ignored.
        /// </summary>
        public void SetMetaValue(MetaValueId valueId, object value)
        {
        }

        public void Clear()
        {
            Initialize();
        }

        public IBillingResponse Submit()
        {
            if (null == GatewayUri)
            {
                throw new InvalidOperationException("The Gateway URL has not been set.  Cannot submit the transaction.");
            }

            using (WebClient client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                client.Headers[HttpRequestHeader.ContentType] = "text/xml";

                return new ArbResponse(this, client.UploadString(GatewayUri, RequestText));
            }
        }

        protected void EmitMerchantAuthentication(XmlNode nodeParent)
        {
            bool treeWasAdded = false;

            XmlNode node = XmlDocument.CreateElement(ArbXmlConstants.merchantAuthentication);

            AppendValueElement(node, RequestValueId.MerchantId, ref treeWasAdded);
            AppendValueElement(node, RequestValueId.TransactionKey, ref treeWasAdded);

            if (treeWasAdded)
            {
                nodeParent.AppendChild(node);
            }
        }

        protected abstract void EmitRequestNodes(XmlNode nodeParent);

        protected abstract string MapEnumToXmlDataString(RequestValueId id, object value);
    }
}
