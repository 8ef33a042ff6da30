/*
 * Reusable content view whose constructor builds its layout from the paired XAML markup.
 */
namespace MellaLio.Mobile;

public partial class MyEventListItemTemplate : ContentView
{
    public MyEventListItemTemplate()
    {
        InitializeComponent();
    }
}
