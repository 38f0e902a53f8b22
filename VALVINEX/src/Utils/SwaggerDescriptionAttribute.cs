/*
 * Pairs an attribute carrying an operation's description text with an operation filter that copies
 * that text into the generated OpenAPI operation.
 */
using System;
using System.Linq;

namespace VALVINEX.Utils
{
    public class SwaggerDescriptionAttribute : Attribute
    {
        public string Description { get; private set; }

        public SwaggerDescriptionAttribute(string description)
        {
            this.Description = description;
        }
    }

    public class ApplySwaggerDescriptionAttributes : Swashbuckle.AspNetCore.SwaggerGen.IOperationFilter
    {
        public void Apply(Microsoft.OpenApi.Models.OpenApiOperation operation, Swashbuckle.AspNetCore.SwaggerGen.OperationFilterContext context)
        {
            // Only the first SwaggerDescriptionAttribute found is used; with none, the generated
            // description is kept.
            var descriptionAttribute = context.ApiDescription.CustomAttributes().OfType<SwaggerDescriptionAttribute>().FirstOrDefault();
            if (descriptionAttribute != null)
            {
                operation.Description = descriptionAttribute.Description;
            }
        }
    }
}
