/*
 * Declares the internal billing contract: a service creates a request for a ServiceRequestType,
 * and the request gathers values keyed by RequestValueId, with Constraints keyed the same way,
 * plus MetaValueId values. Submit returns a response that points back to its request through
 * Parent.
 */
using System;
using System.Collections.Generic;

namespace BraneLia.BillIt.Common {

  internal interface IBillingRequest {

    Uri GatewayUri { get; set; }

    Uri DefaultLiveGateway { get; }

    Uri DefaultTestGateway { get; }


    Dictionary<RequestValueId, RequestValueConstraint> Constraints { get; }


    string RequestText { get; }


    void Initialize();

    void SetProperty(RequestValueId propertyId, object value);

    void SetMetaValue(MetaValueId valueId, object value);

    void Clear();

    IBillingResponse Submit();
  }



  internal interface IBillingResponse {

    IBillingRequest Parent { get; }

    bool ErrorsOccurred { get; }


    ResultValue Result { get; }

    string ReasonCode { get; }

    string ReasonText { get; }


    string ApprovalCode { get; }

    string TransactionId { get; }


    Dictionary<string, object> Values { get; }

    /// <summary>
    /// A list of pairs rather than a dictionary, so repeated labels and their order are kept.
    /// </summary>
    List<KeyValuePair<string, string>> Messages { get; }


    string ResponseText { get; }


    HashResult ValidateHash(HashType hashType, string hashKey);
  }



  internal interface IBillingService {

    IBillingRequest CreateRequest(ServiceRequestType requestType);

    IBillingRequest CreateRequest(ServiceRequestType requestType, bool autoInitialize);
  }
}
