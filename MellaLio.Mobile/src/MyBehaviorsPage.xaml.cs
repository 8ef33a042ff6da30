using CommunityToolkit.Maui.Views;
using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile;

/// <summary>
///     My behaviors page.
/// </summary>
public partial class MyBehaviorsPage : BasePage
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="MyBehaviorsPage" /> class.
    /// </summary>
    /// <param name="vm">The Vm.</param>
    public MyBehaviorsPage(MyBehaviorsPageModel vm)
    {
        InitializeComponent();
        // The XAML bindings are compiled against MyBehaviorsPageModel.
        BindingContext = vm;
        // Empty text so pages pushed above this one show no title on their back button.
        NavigationPage.SetBackButtonTitle(this, string.Empty);
    }
}
