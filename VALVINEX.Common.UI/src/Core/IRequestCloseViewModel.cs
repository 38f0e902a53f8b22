/*
 * Lets a view model ask its window to close through one event.
 */
using System;

namespace VALVINEX.Common.UI.Core
{
    public interface IRequestCloseViewModel
    {
        event EventHandler RequestClose;
    }
}
