/*
 * Builds the XAML-defined page and binds its view to the supplied page model.
 */
using Microsoft.Extensions.Logging;

namespace MellaLio.Mobile;

public partial class MyEventPage : BasePage
{
    public MyEventPage(MyEventPageModel vm)
	{
        InitializeComponent();
        BindingContext = vm;
	}
}
