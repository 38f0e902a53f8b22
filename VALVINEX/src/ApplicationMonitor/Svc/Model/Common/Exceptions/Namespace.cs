// OrderController imports this namespace; it declares no types.
namespace Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.Common.Exceptions
{
}
