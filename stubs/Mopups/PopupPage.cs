// Stand-in for Mopups' PopupPage (no registry here serves the package): a page that MopupService
// shows over the current page instead of navigating to it.
using Microsoft.Maui.Controls;

namespace Mopups.Pages
{
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty =
            BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);

        public bool CloseWhenBackgroundIsClicked
        {
            get => (bool)GetValue(CloseWhenBackgroundIsClickedProperty);
            set => SetValue(CloseWhenBackgroundIsClickedProperty, value);
        }
    }
}

namespace Mopups.Extensions
{
    /// <summary>The app imports this namespace and uses nothing from it.</summary>
    static class NamespaceAnchor
    {
    }
}
