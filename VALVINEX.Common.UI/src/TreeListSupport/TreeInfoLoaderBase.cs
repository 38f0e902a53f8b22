/*
 * Base for background recalculations: LaunchRecalcAsync cancels any earlier run, creates a new
 * token source and starts RecalcInfoBase on a task with that token. Derived code reads
 * NeedToContinueCalculating to stop early.
 */
using System.Threading;
using System.Threading.Tasks;

namespace VALVINEX.Common.UI.TreeListSupport
{
    public abstract class TreeInfoLoaderBase
    {
        protected CancellationTokenSource cancelTokenSource;
        protected bool wasCompleted = false;
        protected Task recalculationTask;

        protected abstract void RecalcInfoBase(TreeListInfoBase info, RootTreeItem root, string viewModelTag);

        public bool NeedToContinueCalculating
        {
            get
            {
                if (this.wasCompleted)
                {
                    return false;
                }

                // With no token source yet, the fallback counts as cancelled and this returns
                // false.
                return !(this.cancelTokenSource?.IsCancellationRequested ?? true);
            }
        }

        public void Cancel()
        {
            this.cancelTokenSource?.Cancel();
        }

        public void LaunchRecalcAsync(TreeListInfoBase info, RootTreeItem root, string viewModelTag)
        {
            this.cancelTokenSource?.Cancel();
            this.cancelTokenSource = new CancellationTokenSource();
            // The token only stops the task if it is cancelled before the task starts; after that,
            // RecalcInfoBase has to poll for cancellation itself.
            Task.Factory.StartNew(() => RecalcInfoBase(info, root, viewModelTag), this.cancelTokenSource.Token);
        }
    }
}
