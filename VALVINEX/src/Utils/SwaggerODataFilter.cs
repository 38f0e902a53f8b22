/*
 * Removes OData query option parameters from generated OpenAPI operations, so they are not shown
 * as ordinary parameters.
 */
using Microsoft.AspNet.OData.Query;
using Microsoft.AspNetCore.Mvc.ApiExplorer;
using Microsoft.OpenApi.Models;
using Swashbuckle.AspNetCore.SwaggerGen;
using System;
using System.Linq;

namespace VALVINEX.Utils
{
    public class SwaggerODataFilter : IOperationFilter
    {
        /// <summary>
        /// Matches closed ODataQueryOptions&lt;T&gt; types after unwrapping Nullable; the
        /// non-generic options type is not matched.
        /// </summary>
        public void Apply(OpenApiOperation operation, OperationFilterContext context)
        {

            // Find all the parameters that are of ODataQueryOptions type
            context.ApiDescription.ParameterDescriptions.Where(
                pd => pd.ModelMetadata.UnderlyingOrModelType.IsGenericType
                    && pd.ModelMetadata.UnderlyingOrModelType.GetGenericTypeDefinition() == typeof(ODataQueryOptions<>))
                .ToList().ForEach(pd =>
                {
                    // Parameters are matched by name ignoring case, so a parameter named options
                    // removes Options; a null parameter list is skipped, and only the first match
                    // is removed.
                    var parameter = operation.Parameters?.FirstOrDefault(p => p.Name.Equals(pd.Name, StringComparison.OrdinalIgnoreCase));
                    if (parameter != null)
                    {
                        operation.Parameters.Remove(parameter);
                    }
                });


        }
    }
}
