/*
 * Maps known business exceptions to JSON error responses that carry the exception message. For any
 * other exception it returns null, so the caller must handle it.
 */
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.Common;
using Microsoft.AspNetCore.Mvc;
using System;

namespace VALVINEX.Utils
{
    public static class ErrorHelper
    {
        public static IActionResult GetBusinessErrorResult(Exception error)
        {
            // The checks use 'is', so subclasses match too, and the first matching branch sets the
            // status; ForbidenException also yields 404.
            if(error is NotFoundEntityException)
                return new JsonResult(new Controllers.ErrorResponse() { Message = error.Message }) { StatusCode = 404 }; //Not found
            else if (error is ForbidenException)
                return new JsonResult(new Controllers.ErrorResponse() { Message = error.Message }) { StatusCode = 404 }; //Not found
            else if (error is BusinesException)
                return new JsonResult(new Controllers.ErrorResponse() { Message = error.Message }) { StatusCode = 400 }; //BadRequest

            return null;
        }
    }
}
