
/*
 * Builds the page's XAML layout, then binds it to the supplied page model.
 */
namespace MellaLio.Mobile;

public partial class FlexSessionSignUpPage
{
    #region -- Constructors --

    public FlexSessionSignUpPage(FlexSessionSignUpPageModel vm)
    {
        InitializeComponent();

        BindingContext = vm;
    }

    #endregion
}
