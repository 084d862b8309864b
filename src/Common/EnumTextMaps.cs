using System.Collections.Generic;

namespace BraneLia.BillIt.Common
{
    /// <summary>
    /// The gateway's text for each value of one enum, keyed by the enum's integer value.
    /// </summary>
    class EnumTextValues : Dictionary<int, string>
    {
    }

    /// <summary>
    /// The text maps of a request, one per enum-typed request value.
    /// </summary>
    class EnumTextMaps : Dictionary<RequestValueId, EnumTextValues>
    {
    }
}
