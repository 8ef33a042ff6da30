/*
 * Page whose XAML is compiled at build time and bound to the purchases view model it receives.
 */
using Microsoft.Maui.Controls.Xaml;

namespace MellaLio.Mobile;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MyPurchasesPage : BasePage
{
    public MyPurchasesPage(MyPurchasesPageModel vm)
	{
		InitializeComponent();
        BindingContext = vm;
	}
}
