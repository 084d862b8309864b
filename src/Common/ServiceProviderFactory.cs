/*
 * Creates a billing service for a ServiceProvider value. AuthorizeNet returns a new
 * AuthorizeNetBillingService, and any other value throws BillItInternalException.
 */
using BraneLia.BillIt.AuthorizeNet;

namespace BraneLia.BillIt.Common
{
    static class ServiceProviderFactory
    {
        static internal IBillingService CreateService(ServiceProvider provider)
        {
            IBillingService result = null;

            if (provider == ServiceProvider.AuthorizeNet)
            {
                result = new AuthorizeNetBillingService();
            }
            else
            {
                // Unsupported providers fail here instead of returning null.
                throw new BillItInternalException("Invalid ServiceProvider");
            }

            return result;
        }
    }
}
