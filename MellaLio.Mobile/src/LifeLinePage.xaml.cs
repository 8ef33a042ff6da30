/*
 * Page that loads its XAML layout, then binds it to the injected page model.
 */
using Microsoft.Maui.Controls.Xaml;
using Shiny;

namespace MellaLio.Mobile;

[XamlFilePath("Pages\\Home\\LifeLinePage.xaml")]
public partial class LifeLinePage : BasePage
{
	public LifeLinePage(LifelinePageModel vm)
	{
		InitializeComponent();

		BindingContext = vm;
	}
}
