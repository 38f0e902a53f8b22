 /*
  * Chooses ActionBinder for any model type whose base-type chain contains ActionData. For all
  * other types it returns null, so MVC asks the next provider.
  */
 using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Core;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.ModelBinding.Binders;
using Microsoft.AspNetCore.Mvc.ModelBinding.Metadata;
using System;

namespace VALVINEX.Utils
{

    public class ActionBinderProvider : IModelBinderProvider
    {
        public IModelBinder GetBinder(ModelBinderProviderContext context)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            var actionMetadata = context.Metadata as DefaultModelMetadata;
            if (actionMetadata == null)
                return null;

            // The walk starts at the base type, so ActionData itself never matches; for C : B :
            // ActionData the match comes on the second step.
            var baseType = actionMetadata.ModelType.BaseType;
            while(baseType != null)
            {
                if(baseType == typeof(ActionData))
                    return new BinderTypeModelBinder(typeof(ActionBinder));

                baseType = baseType.BaseType;

            }
            return null;
        }
    }

}
