// Stand-in for Controls.UserDialogs.Maui (no registry here serves it): the busy indicator and
// toasts. There is no native overlay: the state is kept here, where a text screen reads it.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Hosting;

namespace Controls.UserDialogs.Maui
{
    public class ToastConfig
    {
        public string Message { get; set; }
        public TimeSpan Duration { get; set; }
    }

    public class UserDialogs
    {
        public static UserDialogs Instance { get; } = new();

        readonly List<Busy> open = new();
        readonly List<ToastConfig> toasts = new();

        /// <summary>Raised when the busy state changes or a toast is shown.</summary>
        public event EventHandler Changed;

        /// <summary>The text of the newest open busy indicator, or null when nothing is busy.</summary>
        public string BusyMessage
        {
            get { lock (open) return open.Count > 0 ? open[^1].Message ?? "" : null; }
        }

        public bool IsBusy => BusyMessage != null;

        /// <summary>Every toast shown so far, oldest first.</summary>
        public IReadOnlyList<ToastConfig> Toasts
        {
            get { lock (toasts) return toasts.ToArray(); }
        }

        /// <summary>Shows the busy indicator until the returned handle is disposed (or HideHud).</summary>
        public IDisposable Loading(string message = null, Action onCancel = null, bool isDimmedBackground = true, string cancelText = null, object maskType = null)
        {
            var busy = new Busy(this, message);
            lock (open) open.Add(busy);
            Changed?.Invoke(this, EventArgs.Empty);
            return busy;
        }

        public void ShowLoading(string message = null) => Loading(message);

        public void HideHud()
        {
            lock (open) open.Clear();
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public void ShowToast(ToastConfig config)
        {
            lock (toasts) toasts.Add(config);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        void End(Busy busy)
        {
            bool removed;
            lock (open) removed = open.Remove(busy);
            if (removed)
                Changed?.Invoke(this, EventArgs.Empty);
        }

        sealed class Busy(UserDialogs owner, string message) : IDisposable
        {
            public string Message { get; } = message;

            public void Dispose() => owner.End(this);
        }
    }

    public static class MauiAppBuilderExtensions
    {
        public static MauiAppBuilder UseUserDialogs(this MauiAppBuilder builder, bool registerInterface = true, Action configure = null)
        {
            if (registerInterface)
                builder.Services.AddSingleton(UserDialogs.Instance);
            configure?.Invoke();
            return builder;
        }
    }
}
