/*
 * Builds the page from its markup, then binds it to the supplied page model.
 */
using CommunityToolkit.Maui.Core.Extensions;

namespace MellaLio.Mobile;

public partial class MyPollsPage : BasePage
{
    public MyPollsPage(MyPollsPageModel vm)
    {
        InitializeComponent();
        BindingContext = vm;
    }
}
