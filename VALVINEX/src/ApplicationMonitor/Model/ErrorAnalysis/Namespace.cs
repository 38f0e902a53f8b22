// RepositoryController and SearchController import this namespace; no type of it is known yet.
namespace Tordadex.VALVINEX.ApplicationMonitor.Model.ErrorAnalysis
{
}
