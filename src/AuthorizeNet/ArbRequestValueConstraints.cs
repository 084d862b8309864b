/*
 * Exposes a single static RequestValueConstraints instance, created once when the class is first
 * used.
 */
using BraneLia.BillIt.Common;

namespace BraneLia.BillIt.AuthorizeNet
{
    internal static class ArbRequestValueConstraints
    {
        public static readonly RequestValueConstraints Constraints = new RequestValueConstraints();
    }
}
