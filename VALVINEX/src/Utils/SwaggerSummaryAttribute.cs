/*
 * Pairs an attribute carrying an operation's summary text with an operation filter that writes
 * that text into the generated OpenAPI operation's summary.
 */
using System;
using System.Linq;

namespace VALVINEX.Utils
{
    public class SwaggerSummaryAttribute : Attribute
    {
        public string Summary { get; private set; }

        public SwaggerSummaryAttribute(string summary)
        {
            this.Summary = summary;
        }
    }

    public class ApplySwaggerSummaryAttributes : Swashbuckle.AspNetCore.SwaggerGen.IOperationFilter
    {
        public void Apply(Microsoft.OpenApi.Models.OpenApiOperation operation, Swashbuckle.AspNetCore.SwaggerGen.OperationFilterContext context)
        {
            // The first SwaggerSummaryAttribute found wins; without one, the operation keeps its
            // generated summary.
            var summaryAttribute = context.ApiDescription.CustomAttributes().OfType<SwaggerSummaryAttribute>().FirstOrDefault();
            if (summaryAttribute != null)
            {
                operation.Summary = summaryAttribute.Summary;
            }
        }
    }
}
