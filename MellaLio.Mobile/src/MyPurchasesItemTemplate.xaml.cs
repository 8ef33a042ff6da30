/*
 * A content view whose layout comes from its paired XAML markup.
 */
namespace MellaLio.Mobile
{
    public partial class MyPurchasesItemTemplate : ContentView
    {
        public MyPurchasesItemTemplate()
        {
            // Builds the XAML-defined children; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
