/*
 * Zero-based positions of fields within a gateway response's field list.
 */
namespace BraneLia.BillIt.AuthorizeNet
{
	class AimResponseIndex
	{
		internal const int Code = 0;
		internal const int Subcode = 1;
		internal const int ReasonCode = 2;
		internal const int ReasonText = 3;
		internal const int ApprovalCode = 4;
		internal const int AVSResultCode = 5;
		internal const int TransactionID = 6;

		/// <summary>
		/// Positions 7 and 8 have no constant, so Amount is the tenth field.
		/// </summary>
		internal const int Amount = 9;

		// MD5 code
		internal const int MD5Hash = 37;

	}
}
