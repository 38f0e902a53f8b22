using System;

namespace VALVINEX.Common.UI.TreeListSupport
{
    /// <summary>
    /// Ends the inner deferral (the view refreshes) and then runs onEnd.
    /// </summary>
    internal class DeferRefresh : IDisposable
    {
        private readonly IDisposable _inner;
        private readonly Action _onEnd;

        public DeferRefresh(IDisposable inner, Action onEnd)
        {
            _inner = inner;
            _onEnd = onEnd;
        }

        public void Dispose()
        {
            _inner.Dispose();
            _onEnd();
        }
    }
}
