/*
 * Mopups popup page that loads its XAML view and binds it to the page model passed to its
 * constructor.
 */
using Mopups.Pages;

namespace MellaLio.Mobile;

public partial class ConfirmFlexSessionSignUpPage : PopupPage
{
    public ConfirmFlexSessionSignUpPage(ConfirmFlexSessionSignUpPageModel vm)
    {
        InitializeComponent();

        BindingContext = vm;
    }
}
