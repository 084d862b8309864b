/*
 * Public and internal enums for payment, subscription, result and hash values. The ComVisible ones
 * carry a fixed Guid so COM clients see a stable type identity.
 */
using System;
using System.Runtime.InteropServices;

namespace BraneLia.BillIt {

  [ComVisible(true)]
  [Guid("B03977ED-C00E-4509-8D82-9B270F32AD71")]
  public enum HashResult {
    Success,
    NoMatch,
    NoneReturned,
    NotSupported
  }


  [ComVisible(true)]
  [Guid("ADAF252E-0B65-4AD9-B096-E21ED8E8DA10")]
  internal enum HashType {
    Unknown,
    AuthorizeNetMD5
  }


  [ComVisible(true)]
  [Guid("C15DE371-E98C-4113-B404-73BD99EF990C")]
  public enum MarketType {
    /// <summary>
    /// Retail is the only member and is pinned to 2, so 0, the default value, names no member.
    /// </summary>
    Retail = 2
  }


  [ComVisible(true)]
  [Guid("86E43F91-85E9-4126-BE88-8B6B5D3DF652")]
  public enum PaymentMethod {
    Unknown,
    CreditCard,
    eCheck
  }


  [ComVisible(true)]
  [Guid("244C91B8-3E34-4219-B422-071D62E4DB5D")]
  public enum PaymentRequestType {
    Unknown,
    AuthorizeAndCapture,
    AuthorizeOnly,
    CaptureOnly,
    ReturnCredit,
    PriorAuthorizedCapture,
    Void
  }


  [ComVisible(true)]
  [Guid("5550B7DE-5589-4610-890D-0DDFA7E9BB06")]
  public enum ResultValue {
    /// <summary>
    /// Pinning Unknown to -1 shifts the rest to Success 0, Declined 1, Error 2 and Pending 3.
    /// </summary>
    Unknown = -1,
    Success,
    Declined,
    Error,
    Pending
  }


  [ComVisible(true)]
  [Guid("1890516F-0922-4DC1-8E86-62BD9268C503")]
  internal enum ServiceProvider {
    Unknown,
    AuthorizeNet
  }


  [ComVisible(true)]
  [Guid("47887662-C594-4A4C-A67F-88A6B6B91D94")]
  public enum SubscriptionIntervalUnit {
    Unknown,
    Days,
    Months
  }


  [ComVisible(true)]
  [Guid("CFEB8C37-76FB-4D3B-ABDD-F73041B53BB2")]
  public enum SubscriptionRequestType {
    Unknown,
    Create,
    Update,
    Cancel
  }


  internal enum SubscriptionState {
    Unknown,
    Ready,
    Created,
    Updated,
    Cancelled
  }
}
