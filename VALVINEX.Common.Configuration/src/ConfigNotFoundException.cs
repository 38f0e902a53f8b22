/*
 * Exception for a configuration that cannot be found, with the standard constructor set for a
 * message, an inner exception and serialization.
 */
using System;
using System.Runtime.Serialization;

namespace VALVINEX.Common.Configuration
{
    [Serializable]
    public class ConfigNotFoundException : Exception
    {

        #region Methods

        #region Constructors
        
        public ConfigNotFoundException() : base()
        {
        }

        public ConfigNotFoundException(string message) : base(message)
        {
        }

        public ConfigNotFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Restores the exception from serialized data, which the Serializable attribute requires.
        /// </summary>
        protected ConfigNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        #endregion

        #endregion
    }
}
