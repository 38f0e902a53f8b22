using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using System;

namespace VALVINEX.Utils
{
    /// <summary>
    /// For requests that contain big Json objects, maybe plus file streaming, there may be issues working the model binders.
    /// Normally the Filevalueproviderfactory is needed for the multipart requests and converts it to key value pairs.
    /// Know if we do not need the Filevalueproviderfactory we can dreactivate it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class DisableFormValueModelBindingAttribute : Attribute, IResourceFilter
    {
        /// <summary>
        /// Removing these factories stops MVC from reading the form body into key/value pairs
        /// before the action runs. The body can then be streamed by the action itself, for example
        /// through MultipartRequestHelper.
        /// </summary>
        public void OnResourceExecuting(ResourceExecutingContext context)
        {
            var factories = context.ValueProviderFactories;
            factories.RemoveType<FormValueProviderFactory>();
            factories.RemoveType<FormFileValueProviderFactory>();
            factories.RemoveType<JQueryFormValueProviderFactory>();
        }

        /// <summary>
        /// Nothing needs restoring; the factory list applies only to this request.
        /// </summary>
        public void OnResourceExecuted(ResourceExecutedContext context)
        {
        }
    }
}
