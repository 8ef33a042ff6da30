using Mopups.Pages;
using Mopups.Services;

namespace MellaLio.Mobile;

/// <summary>
/// A popup that covers the screen with a running busy indicator until HidePopup removes it
/// (PopupExtension.ShowActivityIndicator / HideActivityIndicator).
/// </summary>
public class FullScreenActivityIndicator : PopupPage
{
    public FullScreenActivityIndicator()
    {
        Content = new ActivityIndicator { IsRunning = true, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
    }

    public async Task HidePopup()
    {
        // Shown last and hidden first: nothing opens another popup while the indicator shows.
        if (MopupService.Instance.PopupStack.LastOrDefault() == this)
            await MopupService.Instance.PopAsync(false);
    }
}
