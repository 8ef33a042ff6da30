/*
 * Code-behind for a MAUI resource dictionary whose constructor loads its XAML-declared resources.
 */
using Microsoft.Maui.Controls;

namespace MellaLio.Mobile;

public partial class DialogsResources : ResourceDictionary
{
    public DialogsResources()
    {
        InitializeComponent();
    }
}
