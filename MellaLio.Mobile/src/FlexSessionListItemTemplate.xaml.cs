/*
 * Code-behind that builds this content view from its companion XAML markup.
 */
namespace MellaLio.Mobile;

public partial class FlexSessionListItemTemplate : ContentView
{
    public FlexSessionListItemTemplate()
    {
        // Creates the XAML-declared elements; they don't exist before this call.
        InitializeComponent();
    }
}
