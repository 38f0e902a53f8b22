/*
 * Stops Windows services through ServiceController, either from a given controller or by looking
 * up a service by its exact name, and finds services whose names appear inside a filter string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceProcess;
using VALVINEX.Common.Logging;

namespace VALVINEX.Common.Helpers
{
    public static class ServiceHelper
    {
        public static void StopService(ServiceController serviceController)
        {
            try
            {
                // Only a Running service is stopped; WaitForStatus has no timeout, so a service
                // that never reaches Stopped blocks here. Other states go straight to Close.
                if (serviceController.Status == ServiceControllerStatus.Running)
                {
                    serviceController.Stop();
                    serviceController.WaitForStatus(ServiceControllerStatus.Stopped);
                }

                serviceController.Close();
            }
            catch (Exception e)
            {
                Logger.Log(LogLevel.Error, e, $"Disable service '{serviceController?.ServiceName}' failed!");
                throw new ApplicationException($"An error occurred during stopping '{serviceController?.ServiceName}' service");
            }
        }

        public static void StopService(string serviceName)
        {
            // Case-sensitive exact match; an unknown name is only logged, not thrown.
            var service = ServiceController.GetServices().FirstOrDefault(s => serviceName.Equals(s.ServiceName));

            if (service == null)
            {
                Logger.Log(LogLevel.Error, $"StopService failed; Service '{serviceName}' not found");
                return;
            }

            StopService(service);
        }

        public static IEnumerable<ServiceController> GetServicesByFilter(string filter)
        {
            if (string.IsNullOrWhiteSpace(filter))
            {
                throw new ArgumentException(nameof(filter));
            }

            // Tests whether the filter contains each service name, not the reverse: the filter
            // "bits;wuauserv" matches services named bits and wuauserv.
            return ServiceController.GetServices().Where(s => filter.Contains(s.ServiceName));
        }
    }
}
