/*
 * MAUI page that loads its XAML layout, then binds it to the given page model.
 */
using Microsoft.Maui.Controls;

namespace MellaLio.Mobile;


public partial class SchoolDiscountsPage : BasePage
{
    public SchoolDiscountsPage(SchoolDiscountsPageModel vm)
    {
        InitializeComponent();
        BindingContext = vm;
    }
}
