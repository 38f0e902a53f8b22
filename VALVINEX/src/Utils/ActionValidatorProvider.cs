/*
 * Wraps another validator provider. Properties declared on types derived from ActionData get only
 * the empty ActionValidator, and all other metadata goes to the wrapped provider.
 */
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Core;
using Microsoft.AspNetCore.Mvc.ModelBinding.Metadata;
using Microsoft.AspNetCore.Mvc.ModelBinding.Validation;
using System;

namespace VALVINEX.Utils
{
    public class ActionValidatorProvider : IModelValidatorProvider
    {
        private readonly IModelValidatorProvider _provider;

        public ActionValidatorProvider(IModelValidatorProvider provider)
        {
            _provider = provider;
        }

        public void CreateValidators(ModelValidatorProviderContext context)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            // ContainerType is null for top-level models, so those always go to the wrapped
            // provider; the check is on the declaring type, not on the property's own type.
            var baseType = context.ModelMetadata.ContainerType?.BaseType;
            while(baseType != null)
            {
                if(baseType == typeof(ActionData))
                {
                    // IsReusable lets MVC cache this one validator instance and use it again.
                    context.Results.Add(new ValidatorItem
                    {
                        Validator = new ActionValidator(),
                        IsReusable = true
                    });
                    // Returning here skips the wrapped provider, so it adds no validators for
                    // these properties.
                    return;
                }

                baseType = baseType.BaseType;
            }
            _provider.CreateValidators(context);
        }
    }

}
