/*
 * A MAUI content view whose layout comes from its paired XAML markup.
 */
namespace MellaLio.Mobile {
    
    
    public partial class HallPassScheduledListItemTemplate : global::Microsoft.Maui.Controls.ContentView {
        public HallPassScheduledListItemTemplate() {
            // Builds the XAML-defined children; named elements are unset until this runs.
            this.InitializeComponent();
        }
    }
}
