/*
 * Validator that reports no errors, so any model it is attached to passes validation.
 */
using Microsoft.AspNetCore.Mvc.ModelBinding.Validation;
using System.Collections.Generic;
using System.Linq;

namespace VALVINEX.Utils
{
    public class ActionValidator : IModelValidator
    {
        public IEnumerable<ModelValidationResult> Validate(ModelValidationContext context)
        {
            return Enumerable.Empty<ModelValidationResult>();
        }
    }

}
