/*
 * Builds the group header view for this page in code: a padded, colored strip holding one
 * vertically centered label.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace MellaLio.Mobile;

public partial class SchoolFlexSessionsTodayPage : BasePage
{
	/// <summary>
	/// Each call creates a new stack and label, so separate headers share no view instances.
	/// </summary>
	private static object CreateGroupHeaderView() => new FlexTrackGroupHeaderTemplate().LoadDataTemplate();

	private sealed class FlexTrackGroupHeaderTemplate
	{
		internal object LoadDataTemplate()
		{
			StackLayout stackLayout = new StackLayout();
			Label label = new Label();
			stackLayout.VerticalOptions = LayoutOptions.FillAndExpand;
			stackLayout.SetValue(VisualElement.HeightProperty, 30.0);
			stackLayout.Padding = new Thickness(10.0, 5.0, 0.0, 5.0);
			// All three bindings resolve against the header's binding context, which must expose a
			// Key with ColorCode, Name and FontColor.
			stackLayout.SetBinding(VisualElement.BackgroundColorProperty, "Key.ColorCode");
			label.SetBinding(Label.TextProperty, "Key.Name");
			label.SetBinding(Label.TextColorProperty, "Key.FontColor");
			label.VerticalOptions = LayoutOptions.Center;
			stackLayout.Children.Add(label);
			return stackLayout;
		}
	}
}
