/*
 * Builds one shared table of validation limits for request values, keyed by RequestValueId rather
 * than by the x_ key strings. Each entry constructs a RequestValueIdConstraintPair from an id, a
 * constraint type and one or two arguments, then takes its kvp member, and the resulting array
 * goes to the RequestValueConstraints constructor. Of the 39 entries, 37 cap string length, one
 * gives a digit pattern and one gives an integer range. Because the field is static readonly, the
 * table is built once during class initialisation and the reference cannot be reassigned
 * afterwards.
 */
using BraneLia.BillIt.Common;

namespace BraneLia.BillIt.AuthorizeNet
{
   /// <summary>
   /// Each RequestValueId appears in exactly one entry, so no id receives two competing rules from
   /// this table. Ids absent from the array get no rule from it.
   /// </summary>
   static class AimRequestValueConstraints
   {
      /// <summary>
      /// The arguments depend on the constraint type. For StringLengthMax the single number is the
      /// length limit: 20 for BillToZip, 3 for CurrencyCode. For StringPattern the argument is a
      /// pattern, here \d{9}, a run of nine digits, for CustomerTaxId. For IntMinMax the two
      /// numbers are the lower and upper bounds, 0 and 28800 for DuplicateCheckTimeout. To change a
      /// limit, edit the number in its entry.
      /// </summary>
      public static readonly RequestValueConstraints Constraints = new RequestValueConstraints(new[] {
         new RequestValueIdConstraintPair(RequestValueId.BillToAddress, RequestValueConstraintType.StringLengthMax, 60).kvp,
         new RequestValueIdConstraintPair(RequestValueId.BillToCity, RequestValueConstraintType.StringLengthMax, 40).kvp,
         new RequestValueIdConstraintPair(RequestValueId.BillToCompany, RequestValueConstraintType.StringLengthMax, 50).kvp,
         new RequestValueIdConstraintPair(RequestValueId.BillToCountry, RequestValueConstraintType.StringLengthMax, 60).kvp,
         new RequestValueIdConstraintPair(RequestValueId.BillToFirstName, RequestValueConstraintType.StringLengthMax, 50).kvp,
         new RequestValueIdConstraintPair(RequestValueId.BillToLastName, RequestValueConstraintType.StringLengthMax, 50).kvp,
         new RequestValueIdConstraintPair(RequestValueId.BillToState, RequestValueConstraintType.StringLengthMax, 40).kvp,
         new RequestValueIdConstraintPair(RequestValueId.BillToZip, RequestValueConstraintType.StringLengthMax, 20).kvp,
         new RequestValueIdConstraintPair(RequestValueId.AuthorizationCode, RequestValueConstraintType.StringLengthMax, 6).kvp,
         new RequestValueIdConstraintPair(RequestValueId.BankAccountNumber, RequestValueConstraintType.StringLengthMax, 20).kvp,
         new RequestValueIdConstraintPair(RequestValueId.BankName, RequestValueConstraintType.StringLengthMax, 50).kvp,
         new RequestValueIdConstraintPair(RequestValueId.BankRoutingNumber, RequestValueConstraintType.StringLengthMax, 9).kvp,
         new RequestValueIdConstraintPair(RequestValueId.CreditCardCode, RequestValueConstraintType.StringLengthMax, 4).kvp,
         new RequestValueIdConstraintPair(RequestValueId.CreditCardNumber, RequestValueConstraintType.StringLengthMax, 22).kvp,
         new RequestValueIdConstraintPair(RequestValueId.CurrencyCode, RequestValueConstraintType.StringLengthMax, 3).kvp,
         new RequestValueIdConstraintPair(RequestValueId.CustomerDriversLicenseNumber, RequestValueConstraintType.StringLengthMax, 50).kvp,
         new RequestValueIdConstraintPair(RequestValueId.CustomerDriversLicenseState, RequestValueConstraintType.StringLengthMax, 2).kvp,
         new RequestValueIdConstraintPair(RequestValueId.CustomerFaxNumber, RequestValueConstraintType.StringLengthMax, 25).kvp,
         new RequestValueIdConstraintPair(RequestValueId.CustomerId, RequestValueConstraintType.StringLengthMax, 20).kvp,
         new RequestValueIdConstraintPair(RequestValueId.CustomerPhoneNumber, RequestValueConstraintType.StringLengthMax, 25).kvp,
         new RequestValueIdConstraintPair(RequestValueId.CustomerTaxId, RequestValueConstraintType.StringPattern, @"\d{9}").kvp,
         new RequestValueIdConstraintPair(RequestValueId.DuplicateCheckTimeout, RequestValueConstraintType.IntMinMax, 0,28800).kvp,
         new RequestValueIdConstraintPair(RequestValueId.MerchantId, RequestValueConstraintType.StringLengthMax, 20).kvp,
         new RequestValueIdConstraintPair(RequestValueId.OrderDescription, RequestValueConstraintType.StringLengthMax, 255).kvp,
         new RequestValueIdConstraintPair(RequestValueId.OrderInvoiceNumber, RequestValueConstraintType.StringLengthMax, 20).kvp,
         new RequestValueIdConstraintPair(RequestValueId.OrderLineItemDescription, RequestValueConstraintType.StringLengthMax, 255).kvp,
         new RequestValueIdConstraintPair(RequestValueId.OrderLineItemID, RequestValueConstraintType.StringLengthMax, 31).kvp,
         new RequestValueIdConstraintPair(RequestValueId.OrderLineItemName, RequestValueConstraintType.StringLengthMax, 31).kvp,
         new RequestValueIdConstraintPair(RequestValueId.PurchaseOrderNumber, RequestValueConstraintType.StringLengthMax, 25).kvp,
         new RequestValueIdConstraintPair(RequestValueId.ShipToAddress, RequestValueConstraintType.StringLengthMax, 60).kvp,
         new RequestValueIdConstraintPair(RequestValueId.ShipToCity, RequestValueConstraintType.StringLengthMax, 40).kvp,
         new RequestValueIdConstraintPair(RequestValueId.ShipToCompany, RequestValueConstraintType.StringLengthMax, 50).kvp,
         new RequestValueIdConstraintPair(RequestValueId.ShipToCountry, RequestValueConstraintType.StringLengthMax, 60).kvp,
         new RequestValueIdConstraintPair(RequestValueId.ShipToFirstName, RequestValueConstraintType.StringLengthMax, 50).kvp,
         new RequestValueIdConstraintPair(RequestValueId.ShipToLastName, RequestValueConstraintType.StringLengthMax, 50).kvp,
         new RequestValueIdConstraintPair(RequestValueId.ShipToState, RequestValueConstraintType.StringLengthMax, 40).kvp,
         new RequestValueIdConstraintPair(RequestValueId.ShipToZip, RequestValueConstraintType.StringLengthMax, 20).kvp,
         new RequestValueIdConstraintPair(RequestValueId.TransactionId, RequestValueConstraintType.StringLengthMax, 10).kvp,
         new RequestValueIdConstraintPair(RequestValueId.TransactionKey, RequestValueConstraintType.StringLengthMax, 16).kvp
      });
   }
}
