/*
 * Builds the hall pass page from its page model, attaching a binder before the XAML layout loads.
 */
using Mopups.Services;
using ZXing.Net.Maui;
using Color = Microsoft.Maui.Graphics.Color;
using Colors = Microsoft.Maui.Graphics.Colors;

namespace MellaLio.Mobile;

public partial class HallPassPage : BasePage
{
    public HallPassPage(HallPassPageModel vm) : base(vm)
    {
        // Keeps any view model already set by the base constructor and uses vm only when none is
        // set.
        ViewModel ??= vm;
        ViewBinder = new HallPassPageBinder(this, ViewModel);
        InitializeComponent();

    }
}
