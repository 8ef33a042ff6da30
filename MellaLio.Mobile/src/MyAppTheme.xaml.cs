
/*
 * Code-behind for a XAML resource dictionary whose constructor loads its compiled XAML resources.
 */
namespace MellaLio.Mobile;

[XamlCompilation(XamlCompilationOptions.Compile)]

public partial class MyAppTheme : ResourceDictionary
{
    public MyAppTheme()
    {
        // Without this call the dictionary holds none of the resources declared in its XAML.
        InitializeComponent();
    }
}
