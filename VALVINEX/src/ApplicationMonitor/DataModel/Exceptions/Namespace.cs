// ErrorController imports this namespace; it declares no types.
namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Exceptions
{
}
