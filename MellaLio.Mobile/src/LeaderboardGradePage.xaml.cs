 
/*
 * Builds the page's compiled XAML view, then binds it to the supplied view model.
 */
namespace MellaLio.Mobile;
 
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class LeaderboardGradePage : BasePage
{
    public LeaderboardGradePage(LeaderboardGradePageModel vm)
    {
        InitializeComponent();
 
        BindingContext = vm;
    }
}
