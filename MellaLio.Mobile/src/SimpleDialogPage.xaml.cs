/*
 * Popup page showing a SimpleDialogPageModel; its close handler pops the topmost popup from the
 * Mopups stack, without awaiting it.
 */
using Mopups.Pages;
using Mopups.Services;

namespace MellaLio.Mobile;

public partial class SimpleDialogPage : PopupPage
{
    public SimpleDialogPage(SimpleDialogPageModel vm)
    {
        InitializeComponent();
        BindingContext = vm;
    }

    private void OnClose(object sender, EventArgs e)
    {
        MopupService.Instance.PopAsync();
    }
}
