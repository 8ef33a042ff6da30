/*
 * Code-behind for a reusable MAUI view whose whole layout is declared in compiled XAML.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace MellaLio.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyActivitySignUpListItemTemplate : ContentView
    {
        public MyActivitySignUpListItemTemplate()
        {
            // Builds the XAML-declared child elements, which don't exist until this call.
            InitializeComponent();
        }
    }
}
