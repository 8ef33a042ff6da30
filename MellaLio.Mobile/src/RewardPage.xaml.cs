/*
 * Builds the page's XAML layout, then uses the given RewardPageModel as its binding context.
 */
using MellaLio.Mobile;

namespace MellaLio.Mobile;

public partial class RewardPage : BasePage
{
    public RewardPage(RewardPageModel vm)
    {
        InitializeComponent();
        BindingContext = vm;
    }
}
