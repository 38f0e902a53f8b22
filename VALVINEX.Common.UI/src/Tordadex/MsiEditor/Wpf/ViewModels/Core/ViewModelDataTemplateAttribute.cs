using System;

namespace Tordadex.MsiEditor.Wpf.ViewModels.Core
{
    /// <summary>
    /// Applied for binding ViewModelType:DataTemplate one to one
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ViewModelDataTemplateAttribute : Attribute
    {
        /// <summary>
        /// AllowMultiple lets one template class carry several attributes, each binding a different
        /// view model type to it.
        /// </summary>
        public Type ViewModelType { get; private set; }

        /// <summary>
        /// Registers binding to find dynamically attributed DataTemplate for particular ViewModelType
        /// </summary>
        /// <param name="viewModelType">View model type</param>
        public ViewModelDataTemplateAttribute(Type viewModelType)
        {
            // No null check is made here, so a null type is stored as given and will match no view
            // model.
            ViewModelType = viewModelType;
        }
    }
}
