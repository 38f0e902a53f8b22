using System.Windows;
using System.Windows.Threading;

namespace VALVINEX.Common.UI.TreeListSupport
{
    public static class CommonUIDispatcherHelper
    {
        /// <summary>
        /// The application's dispatcher; without an Application, the calling thread's.
        /// </summary>
        public static Dispatcher UIDispatcher => Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher;
    }
}
