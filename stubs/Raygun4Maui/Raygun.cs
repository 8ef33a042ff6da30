// Stand-in for Raygun4Maui and Mindscape.Raygun4Net (no registry here serves them): crash
// reporting is an outside service, so each report is written to the console instead of sent.
using System.Collections;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Hosting;
using Mindscape.Raygun4Net;

namespace Raygun4Maui
{
    public class Raygun4MauiSettings
    {
        public RaygunSettings RaygunSettings { get; set; }
        public RaygunLoggerConfiguration RaygunLoggerConfiguration { get; set; }
    }

    public class RaygunSettings
    {
        public string ApiKey { get; set; }
        public bool CatchUnhandledExceptions { get; set; }
    }

    public class RaygunLoggerConfiguration
    {
        public bool SendDefaultTags { get; set; }
        public bool SendDefaultCustomData { get; set; }
        public LogLevel MinLogLevel { get; set; }
        public LogLevel MaxLogLevel { get; set; }
    }

    public class RaygunMauiClient
    {
        public static RaygunMauiClient Current { get; internal set; }

        /// <summary>
        /// The userInfo argument is ignored in this stub, while Raygun4Maui attaches it to the
        /// report as the affected user.
        /// </summary>
        public Task SendInBackground(Exception exception, IList<string> tags = null, IDictionary userCustomData = null, object userInfo = null)
        {
            var message = new RaygunMessage();
            message.Details.Error = RaygunErrorMessageBuilder.Build(exception);
            foreach (var tag in tags ?? [])
                message.Details.Tags.Add(tag);
            message.Details.UserCustomData = userCustomData;
            return SendInBackground(message);
        }

        public Task SendInBackground(RaygunMessage message)
        {
            var details = message.Details;
            var data = details.UserCustomData?.Keys.Cast<object>().Select(k => $"{k}={details.UserCustomData[k]}");
            Console.WriteLine($"[RAYGUN] {details.Error?.ClassName}: {details.Error?.Message}"
                + $" (version {details.Version}; tags {string.Join(", ", details.Tags)}; data {string.Join(", ", data ?? [])})");
            return Task.CompletedTask;
        }
    }

    public static class MauiAppBuilderExtensions
    {
        public static MauiAppBuilder AddRaygun(this MauiAppBuilder builder, Raygun4MauiSettings settings)
        {
            // Of the settings, only CatchUnhandledExceptions is read here; the ApiKey and the
            // logger configuration are ignored, while Raygun4Maui uses the key to send reports to
            // the Raygun service.
            var client = new RaygunMauiClient();
            RaygunMauiClient.Current = client;
            builder.Services.AddSingleton(client);
            if (settings.RaygunSettings?.CatchUnhandledExceptions == true)
                AppDomain.CurrentDomain.UnhandledException += (s, e) => client.SendInBackground((Exception)e.ExceptionObject);
            return builder;
        }
    }
}

namespace Mindscape.Raygun4Net
{
    public class RaygunMessage
    {
        public RaygunMessageDetails Details { get; } = new();
    }

    public class RaygunMessageDetails
    {
        public string Version { get; set; }
        public RaygunErrorMessage Error { get; set; }
        public IList<string> Tags { get; } = new List<string>();
        public IDictionary UserCustomData { get; set; }
    }

    public class RaygunErrorMessage
    {
        public string ClassName { get; set; }
        public string Message { get; set; }
        public string StackTrace { get; set; }
    }

    public static class RaygunErrorMessageBuilder
    {
        public static RaygunErrorMessage Build(Exception exception) => new()
        {
            ClassName = exception.GetType().FullName,
            Message = exception.Message,
            StackTrace = exception.StackTrace
        };
    }
}
