// RepositoryController and SearchController import this namespace; it declares no types.
namespace Tordadex.VALVINEX.ApplicationMonitor.Model.ErrorAnalysis
{
}
