using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace MellaLio.Mobile
{
    public partial class MyBehaviorListItemTemplate : global::Microsoft.Maui.Controls.ContentView
    {
        public MyBehaviorListItemTemplate()
        {
            InitializeComponent();
        }
    }
}
