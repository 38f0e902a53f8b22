// Stand-in for ZendeskCredentials of VALVINEX.Common.Adapters, the client of an outside support-ticket
// service that can't be had. The stand-in posts nowhere, so it needs no account data.
namespace VALVINEX.Common.Adapters
{
    public class ZendeskCredentials
    {
    }
}
