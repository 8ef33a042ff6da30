/*
 * Reports exceptions to Raygun through the injected RaygunMauiClient. Both overloads build a
 * message with the app version from AppInfo and error details built from the exception, then pass
 * it to SendInBackground. The second overload also adds the page name and method name as two tags
 * on the message.
 */
using System;
using System.Threading.Tasks;
using Mindscape.Raygun4Net;
using Raygun4Maui;
using Microsoft.Maui.ApplicationModel;

namespace MellaLio.Mobile.Services
{
    public class LoggingService : ILoggingService
    {
        private readonly RaygunMauiClient _raygunClient;

        public LoggingService(RaygunMauiClient raygunClient)
        {
            _raygunClient = raygunClient;
        }

        public async Task LogException(Exception e)
        {
            var message = new RaygunMessage();
            message.Details.Version = AppInfo.VersionString;
            message.Details.Error = RaygunErrorMessageBuilder.Build(e);

            await _raygunClient.SendInBackground(message);
        }

        public async Task LogException(Exception e, string pageName, string methodName)
        {
            var message = new RaygunMessage();
            message.Details.Tags.Add(pageName);
            message.Details.Tags.Add(methodName);
            message.Details.Version = AppInfo.VersionString;
            message.Details.Error = RaygunErrorMessageBuilder.Build(e);

            await _raygunClient.SendInBackground(message);
        }
    }
}
