namespace MellaLio.Mobile;

[XamlCompilation(XamlCompilationOptions.Compile)]
/// <summary>
/// The intervention detail page.
/// </summary>
public partial class SchoolInterventionPage : BasePage
{
}
