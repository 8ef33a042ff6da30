/*
 * Builds the page around a supplied model, which becomes its binding context.
 */
namespace MellaLio.Mobile;

public partial class SchoolFlexSessionsTodayPage : BasePage
{
    public SchoolFlexSessionsTodayPage(SchoolFlexSessionsTodayPageModel model)
    {
        InitializeComponent();
        BindingContext = model;
    }

    /// <summary>
    /// Null if BindingContext is later replaced by an object of another type.
    /// </summary>
    private SchoolFlexSessionsTodayPageModel VM => BindingContext as SchoolFlexSessionsTodayPageModel;
}
