/*
 * Single synchronous hook, EnsureConfiguration, taking no input and returning nothing.
 */
namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces
{
    public interface IStartupService
    {
        void EnsureConfiguration();
    }
}
