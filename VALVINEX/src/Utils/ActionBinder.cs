/*
 * Binds action models from the raw request body. Plain JSON payloads are deserialized straight
 * into the model type. Action payloads are transformed, stored in the request items and
 * deserialized with change tracking. When the metadata is not DefaultModelMetadata, the method
 * returns without setting a result.
 */
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Core;
using Tordadex.VALVINEX.ApplicationMonitor.Services.Utils;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.ModelBinding.Metadata;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace VALVINEX.Utils
{
    public class ActionBinder : IModelBinder
    {
        #region Helpers
        /// <summary>
        /// Key under which the action JSON is kept in HttpContext.Items for the rest of the
        /// request.
        /// </summary>
        private readonly string ActionJsonKey = "ActionsJson";
        #endregion Helpers

        #region Methods
        public Task BindModelAsync(ModelBindingContext bindingContext)
        {
            if (bindingContext == null)
                throw new ArgumentNullException(nameof(bindingContext));

            var metadata = bindingContext.ModelMetadata as DefaultModelMetadata;
            if(metadata == null)            
                return Task.CompletedTask;

            var json = JsonUtils.GetActions(bindingContext.HttpContext.Request.Body);
            var actionDataObject = JsonUtils.GetObject(json);

            if(!JsonUtils.IsActions(json))
            {
                // Non-action JSON is deserialized into the bound type as is, and a null object
                // yields a successful binding with a null model.
                bindingContext.Result = ModelBindingResult.Success(actionDataObject?.ToObject(metadata.ModelType));
                return Task.CompletedTask;
            }

            JsonUtils.TransformToDTO(actionDataObject);
            // Items.Add throws if this key is already present for the request.
            bindingContext.HttpContext.Items.Add(ActionJsonKey, json);
            // For an object like {"a": {...}}, the first child is the property a and its first
            // child is the inner object, which is bound; if that value is not an object, the whole
            // object is used.
            var actionData = actionDataObject.Children().FirstOrDefault()?.Children().FirstOrDefault() as JObject ?? actionDataObject;

            if (actionData != null)
            {
                var action = actionData.ToObject(metadata.ModelType) as ActionData;

                // TrackChanges gets the same JObject that was deserialized, as it stands after the
                // transformation.
                action.TrackChanges(actionData);
                bindingContext.Result = ModelBindingResult.Success(action);
            }

            return Task.CompletedTask;
        }
        #endregion Methods
    }



}
