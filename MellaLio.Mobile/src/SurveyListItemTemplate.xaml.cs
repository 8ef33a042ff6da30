/*
 * A MAUI content view whose constructor loads its layout from the paired XAML.
 */
using Microsoft.Maui.Controls;

namespace MellaLio.Mobile
{
    public partial class SurveyListItemTemplate : Microsoft.Maui.Controls.ContentView
    {
        public SurveyListItemTemplate()
        {
            InitializeComponent();
        }
    }
}
