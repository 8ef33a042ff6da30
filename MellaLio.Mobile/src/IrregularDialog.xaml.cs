/*
 * Popup page built from its XAML whose OnClose handler pops the topmost popup from the Mopups
 * stack.
 */
using Mopups.Services;

namespace MellaLio.Mobile;

public partial class IrregularDialog : Mopups.Pages.PopupPage
{
    public IrregularDialog()
    {
        InitializeComponent();
    }

    private void OnClose(object sender, System.EventArgs e)
    {
        MopupService.Instance.PopAsync();
    }
}
