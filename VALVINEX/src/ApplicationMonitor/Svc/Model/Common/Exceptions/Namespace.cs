// OrderController imports this namespace; no type of it is known yet.
namespace Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.Common.Exceptions
{
}
