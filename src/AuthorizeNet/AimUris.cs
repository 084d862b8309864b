/*
 * Endpoint URLs for the gateway, paired as CP and CNP variants for live, test and default use.
 */
namespace BraneLia.BillIt.AuthorizeNet
{
    class AimUris
    {

		internal const string LiveCPApi = "https://cardpresent.authorize.net/gateway/transact.dll";
		internal const string LiveCNPApi = "https://secure.authorize.net/gateway/transact.dll";
		/// <summary>
		/// Both test constants hold the same address, and each Default value matches its Live
		/// counterpart.
		/// </summary>
		internal const string TestCPApi = "https://test.authorize.net/gateway/transact.dll";
		internal const string TestCNPApi = "https://test.authorize.net/gateway/transact.dll";
		internal const string DefaultCPApi = "https://cardpresent.authorize.net/gateway/transact.dll";
		internal const string DefaultCNPApi = "https://secure.authorize.net/gateway/transact.dll";

	}
}
