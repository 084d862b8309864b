/*
 * Checks how AimResponse reads a gateway reply of pipe-wrapped, comma-separated fields: the first
 * field's code picks the ResultValue and error flag, and a reply carrying no hash validates as
 * NoneReturned.
 */
using BraneLia.BillIt;
using BraneLia.BillIt.AuthorizeNet;
using Xunit;

namespace BillIt.Tests
{
    public class ResponseRuleTests
    {
        [Theory]
        [InlineData("1", ResultValue.Success, false)]
        [InlineData("2", ResultValue.Declined, true)]
        [InlineData("3", ResultValue.Error, true)]
        [InlineData("4", ResultValue.Pending, false)]
        [InlineData("", ResultValue.Unknown, true)]
        [InlineData("0", ResultValue.Unknown, true)]
        public void ResponseCode_MapsToResult(string code, ResultValue result, bool errorsOccurred)
        {
            AimResponse response = new AimResponse(new AimPaymentRequest(), "|" + code + "|,|1|,|7|,|Reason|,||,||,|0|");

            Assert.Equal(result, response.Result);
            Assert.Equal(errorsOccurred, response.ErrorsOccurred);
        }

        [Fact]
        public void Reply_IsSplitOnDelimitersOutsideFieldsAndUnescaped()
        {
            // Field four holds an escaped pipe, an escaped backslash and a comma, all kept inside
            // that field; field seven is the transaction id and field eight, a lone comma, is the
            // invoice number.
            AimResponse response = new AimResponse(new AimPaymentRequest(), @"|1|,|1|,|1|,|a\|b\\c,d|,|X1|,|Y|,|99|,|,|");

            Assert.Equal(@"a|b\c,d", response.ReasonText);
            Assert.Equal("99", response.TransactionId);
            Assert.Equal(",", response.Values["InvoiceNumber"]);
        }

        [Fact]
        public void Hash_IsNoneReturnedWhenTheReplyHasNone()
        {
            // Forty fields: "1" followed by thirty-nine empty ones, so no hash value is present.
            string reply = "|1|" + string.Concat(System.Linq.Enumerable.Repeat(",||", 39));

            Assert.Equal(HashResult.NoneReturned, new AimResponse(new AimPaymentRequest(), reply).ValidateHash(HashType.AuthorizeNetMD5, "key"));
        }
    }
}
