using System.Windows.Media;

namespace VALVINEX.Common.UI.ContentControlConfiguration
{
    public class ContentOptions
    {
        public Brush Background { get; set; }

        /// <summary>
        /// A LayoutContentFillToParentOption stretches the content to the presenter.
        /// </summary>
        public object LayoutOption { get; set; }

        public bool ShowControlBorder { get; set; } = true;
    }

    public class LayoutContentFillToParentOption
    {
    }
}
