namespace MellaLio.Mobile;

[Microsoft.Maui.Controls.Xaml.XamlFilePathAttribute("Pages\\Profile\\Templates\\MyActivityListItemTemplate.xaml")]
public partial class MyActivityListItemTemplate : Microsoft.Maui.Controls.ContentView
{
	/// <summary>
	/// Row layout lives in the XAML: name plus points, or name alone.
	/// </summary>
	public MyActivityListItemTemplate()
	{
		// Bindings are OneTime, so a reused row won't refresh its labels.
		InitializeComponent();
	}
}
