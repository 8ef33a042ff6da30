/*
 * Code-behind for a XAML content view; construction only loads its markup.
 */
using MellaLio.Mobile.Models;

namespace MellaLio.Mobile;

public partial class EventListItemTemplate : ContentView
{
    public EventListItemTemplate()
    {
        InitializeComponent();
       
    }
}
