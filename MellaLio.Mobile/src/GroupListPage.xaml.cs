using MellaLio.Mobile;

namespace MellaLio.Mobile;

public partial class GroupListPage : BasePage
{
	/// <summary>
	/// Initializes a new instance of the <see cref="GroupListPage"/> class.
	/// </summary>
	public GroupListPage(GroupListPageModel vm)
	{
		InitializeComponent();
		// Compiled XAML bindings expect a GroupListPageModel as the binding context.
		BindingContext = vm;
	}
}
