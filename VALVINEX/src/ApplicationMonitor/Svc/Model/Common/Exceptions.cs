/*
 * Three message-only exception types that differ only by type, so a catch block can pick its
 * handling by which of them was thrown.
 */
using System;

namespace Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.Common
{
    public class NotFoundEntityException : Exception
    {
        public NotFoundEntityException(string message) : base(message)
        {
        }
    }

    public class ForbidenException : Exception
    {
        public ForbidenException(string message) : base(message)
        {
        }
    }

    public class BusinesException : Exception
    {
        public BusinesException(string message) : base(message)
        {
        }
    }
}
