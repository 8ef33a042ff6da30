using Microsoft.Maui.Controls.Xaml;

namespace MellaLio.Mobile;

[XamlFilePath("Pages\\Home\\HomePage.xaml")]
public partial class HomePage : BasePage
{
}
