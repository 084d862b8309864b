/*
 * Creates the gateway request for each kind of service request. Payments get the AIM request, and
 * each subscription kind gets its own ARB request. The one-argument overload always initializes
 * the new request, while the two-argument one leaves that choice to the caller.
 */
using BraneLia.BillIt.Common;

namespace BraneLia.BillIt.AuthorizeNet
{
    /// <summary>
    /// Hands out the AIM request for payments and an ARB request for each kind of subscription
    /// request. Without autoInitialize the caller must call Initialize itself.
    /// </summary>
    internal class AuthorizeNetBillingService : IBillingService
    {
        public IBillingRequest CreateRequest(ServiceRequestType requestType)
        {
            // ARB requests build their Schema in Initialize, and SetProperty reads it.
            // Initializing here makes the request ready for values at once.
            return CreateRequest(requestType, true);
        }

        public IBillingRequest CreateRequest(ServiceRequestType requestType, bool autoInitialize)
        {
            IBillingRequest request = null;

            switch (requestType)
            {
                case ServiceRequestType.Payment:
                    request = new AimPaymentRequest();
                    break;
                case ServiceRequestType.CreateSubscription:
                    request = new ArbCreateSubscriptionRequest();
                    break;
                case ServiceRequestType.UpdateSubscription:
                    request = new ArbUpdateSubscriptionRequest();
                    break;
                case ServiceRequestType.CancelSubscription:
                    request = new ArbCancelSubscriptionRequest();
                    break;
                default:
                    // Any other value, such as an integer cast to ServiceRequestType that names no
                    // member, throws before a request is built.
                    throw new BillItInternalException("Invalid ServiceRequestType");
            }

            // With false, an ARB request comes back with Schema still null. It must be initialized
            // before any SetProperty call.
            if (autoInitialize)
            {
                request.Initialize();
            }

            return request;
        }
    }
}
