/*
 * A MAUI resource dictionary whose entries come from its companion XAML markup.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using UXDivers.Mirimex.Animations;

namespace MellaLio.Mobile
{
    public partial class AnimationResources : ResourceDictionary
    {
        public AnimationResources()
        {
            // Loads the XAML-defined resources; without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
