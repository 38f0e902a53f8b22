/*
 * Result filter that adds one fixed response header, given at construction, before the action
 * result runs and writes the response.
 */
using Microsoft.AspNetCore.Mvc.Filters;

namespace VALVINEX.Utils
{
    public class AddHeaderAttribute : ResultFilterAttribute
    {
        private readonly string _name;
        private readonly string _value;

        public AddHeaderAttribute(string name, string value)
        {
            _name = name; _value = value;
        }

        public override void OnResultExecuting(ResultExecutingContext context)
        {
            // Headers.Add throws if a header with this name is already set on the response.
            context.HttpContext.Response.Headers.Add(_name, new[] { _value });
            base.OnResultExecuting(context);
        }
    }

}
