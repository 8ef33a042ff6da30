/*
 * Builds the store screen, setting the injected view model as binding context before the markup
 * loads, so bindings find it when created.
 */
namespace MellaLio.Mobile;

public partial class StorePage : BasePage
{
    #region Properties

    public StorePageModel ViewModel
    {
        get => (BindingContext as StorePageModel)!;
        set => BindingContext = value;
    }

    #endregion

    #region Constructors

    public StorePage(StorePageModel vm)
    {
        ViewModel = vm;

        InitializeComponent();
    }

    #endregion
}
