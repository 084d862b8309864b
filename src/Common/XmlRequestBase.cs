/*
 * Holds an XmlDocument and a RequestValues set so that subclasses can add attributes and value
 * elements created by that one document. Both must be set before the append methods run, because
 * those methods use xml and values directly.
 */
using System.Xml;


namespace BraneLia.BillIt.Common
{
	/// <summary>
	/// Base class to collect common logic for a number of classes that need
	/// to generate requests in XML format
	/// </summary>
	internal class XmlRequestBase
	{
		#region Private Items

		private XmlDocument xml;
		private RequestValues values;

		#endregion

		#region Constructor(s)

		internal XmlRequestBase()
		{
			xml = null;
		}

		internal XmlRequestBase(XmlDocument xml)
		{
			this.xml = xml;
		}

		#endregion

		#region Internal Properties

		internal virtual XmlDocument XmlDocument
		{
			get { return xml; }
			set { xml = value; }
		}

		internal virtual RequestValues Values
		{
			get { return values; }
			set { values = value; }
		}

		#endregion

		#region Internal Methods

		internal virtual void AppendAttribute(
			XmlElement element, string attributeName, string attributeValue)
		{
			XmlAttribute attribute = xml.CreateAttribute(attributeName);
			attribute.Value = attributeValue;

			element.Attributes.Append(attribute);
		}

		internal virtual void AppendValueElement(
			XmlNode nodeParent, RequestValueId elementId, ref bool elementAppended)
		{
			// Ids with no value are skipped and elementAppended is left as it was. The flag is
			// only ever set to true, so one flag passed through several calls shows whether any
			// element was added.
			if (values.HasValue(elementId))
			{
				RequestValue value = values[elementId];
				// The element comes from the shared document and takes its tag name from the
				// value's ElementName.
				XmlElement requestValueEle = xml.CreateElement(value.ElementName);
				requestValueEle.InnerText = value.Value;
				nodeParent.AppendChild(requestValueEle);
				elementAppended = true;
			}
		}

		#endregion
	}
}
