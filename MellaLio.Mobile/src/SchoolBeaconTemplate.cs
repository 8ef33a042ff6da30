/*
 * Content view whose constructor only builds its layout declared in markup.
 */
using MellaLio.Mobile.Models;
namespace MellaLio.Mobile;

public partial class SchoolBeaconTemplate : ContentView
{
    public SchoolBeaconTemplate()
    {
        InitializeComponent();
    }
}
