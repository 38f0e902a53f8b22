/*
 * Turns unhandled exceptions into JSON responses when the exception handling middleware
 * re-executes the request on one of the two error routes. Both actions first let ErrorHelper map
 * the exception to its own result. Only when that returns null do they build a 500 response: a
 * detailed one on the development route, and a logged, message-only one otherwise.
 */
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Exceptions;
using Microsoft.AspNetCore.Diagnostics;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using VALVINEX.Utils;
using System;
using System.Collections.Generic;

namespace VALVINEX.Controllers
{
    [ApiController]
    [ApiExplorerSettings(IgnoreApi = true)]
    [AddHeader("Content-Security-Policy", "default-src 'none'")]
    public class ErrorController : ControllerBase
    {
        private readonly ILogger<ErrorController> log;

        public ErrorController(ILogger<ErrorController> logger)
        {
            log = logger;
        }

        /// <summary>
        /// The response from this route includes the stack trace and exception type, so it suits
        /// only a development setup.
        /// </summary>
        [Route("/error-development")]
        public IActionResult ErrorDevelopment(
            [FromServices] IWebHostEnvironment webHostEnvironment)
        {
            // The feature holds the exception the middleware captured before it re-executed the
            // request here.
            var exceptionHandlerFeature =
                HttpContext.Features.Get<IExceptionHandlerFeature>();

            var result = ErrorHelper.GetBusinessErrorResult(exceptionHandlerFeature.Error);
            // A non-null result from the helper is returned as it stands, so neither the 500 body
            // below nor logging is applied to it.
            if (result != null)
            {
                return result;
            }

            // Message prefers the inner exception. For example, a wrapper whose inner exception
            // says "timeout" gives Message "timeout", with the wrapper's own text in OuterMessage.
            // Without an inner exception, both fields carry the same text.
            return new JsonResult(new InternalErrorResponse()
            {
                Message = exceptionHandlerFeature.Error.InnerException != null
                ? exceptionHandlerFeature.Error.InnerException.Message
                : exceptionHandlerFeature.Error.Message,
                OuterMessage = exceptionHandlerFeature.Error.Message,
                Stack = exceptionHandlerFeature.Error.StackTrace,
                Type = exceptionHandlerFeature.Error.GetType().ToString()
            })
            {
                StatusCode = 500
            };
        }

        [Route("/error")]
        public IActionResult Error()
        {
            var exceptionHandlerFeature =
                HttpContext.Features.Get<IExceptionHandlerFeature>();

            var result = ErrorHelper.GetBusinessErrorResult(exceptionHandlerFeature.Error);
            if (result != null)
            {
                return result;
            }

            // Only exceptions that fall through to a 500 are logged, with the request path
            // recorded as context.
            log.LogError(exceptionHandlerFeature.Error, "Exception on {0}", HttpContext.Request.Path);

            return new JsonResult(new ErrorResponse()
            {
                Message = exceptionHandlerFeature.Error.Message
            })
            {
                StatusCode = 500
            };
        }
    }

    /// <summary>
    /// Body of the 500 response; InternalErrorResponse extends it with diagnostics for the
    /// development route.
    /// </summary>
    public class ErrorResponse
    {
        public string Message { get; set; }
    }

    public class InternalErrorResponse : ErrorResponse
    {
        public string Stack { get; set; }
        public string OuterMessage { get; set; }
        public string Type { get; set; }
    }
}
