/*
 * Code-behind for a compiled XAML view that only loads its markup.
 */
namespace MellaLio.Mobile;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class FlexSessionSignUpItemTemplate : ContentView
{
	public FlexSessionSignUpItemTemplate()
    {
        // Builds the XAML-declared controls; named elements are null before this.
        InitializeComponent();
    }
}
