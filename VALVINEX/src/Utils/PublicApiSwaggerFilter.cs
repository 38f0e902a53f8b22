/*
 * Trims the generated OpenAPI document to the public API. It removes paths that do not start with
 * /api/v1 (in any case) and schemas that neither start with PublicApi nor are named ListItem.
 */
using Microsoft.OpenApi.Models;
using Swashbuckle.AspNetCore.SwaggerGen;
using System.Linq;

namespace VALVINEX.Utils
{
    public class PublicApiSwaggerFilter : IDocumentFilter
    {
        public void Apply(OpenApiDocument swaggerDoc, DocumentFilterContext context)
        {
            // Matches are collected into lists first, because removing from a dictionary while
            // enumerating it throws.
            var paths = swaggerDoc.Paths.Where(x => !x.Key.ToLower().StartsWith("/api/v1")).ToList();
            var schemas = swaggerDoc.Components.Schemas.Where(x => !x.Key.StartsWith("PublicApi") && !x.Key.Equals("ListItem")).ToList();
            paths.ForEach(x => swaggerDoc.Paths.Remove(x.Key));
            schemas.ForEach(x => swaggerDoc.Components.Schemas.Remove(x.Key));
        }

    }

}
