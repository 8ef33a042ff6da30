/*
 * Builds the page's XAML-defined layout, then binds it to the supplied page model.
 */
namespace MellaLio.Mobile;

public partial class MyInterventionAttendancePage : BasePage

{
	public MyInterventionAttendancePage(MyInterventionAttendancePageModel vm)
	{
        InitializeComponent();
        this.BindingContext = vm;
    }
}
