/*
 * Reports the server version as text, next to a separate System.Version named for compatibility.
 */
using System;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto
{
    public class ServerInfoDto
    {
        public Version CompatibilityVersion { get; set; }
        public string ServerVersion { get; set; }
    }
}
