namespace MellaLio.Mobile;

/// <summary>
/// A plain list row that shows the item's Name (states and countries).
/// </summary>
public class ListItemTemplate : ContentView
{
    public ListItemTemplate()
    {
        var name = new Label { Margin = new Thickness(30, 15), VerticalOptions = LayoutOptions.Center };
        name.SetBinding(Label.TextProperty, "Name");
        name.SetDynamicResource(Label.TextColorProperty, "BaseTextColor");
        Content = name;
    }
}
