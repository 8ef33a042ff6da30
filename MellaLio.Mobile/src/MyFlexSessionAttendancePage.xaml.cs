/*
 * Page that builds its XAML controls, then binds them to the page model passed in.
 */
using MellaLio.Mobile.Models;

namespace MellaLio.Mobile;

public partial class MyFlexSessionAttendancePage : BasePage
{
    public MyFlexSessionAttendancePage(MyFlexSessionAttendancePageModel vm)
    {
        InitializeComponent();
        
        BindingContext = vm;
    }
}
