using System.Windows.Input;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Services;

namespace MellaLio.Mobile;

/// <summary>
/// Page model for the school store page; the store itself is the school's web store, opened in
/// the browser as the home menu's Store item does.
/// </summary>
public class StorePageModel : BasePageModel
{
    private readonly ISchoolService _schoolService;

    public StorePageModel(ISchoolService schoolService)
    {
        _schoolService = schoolService;

        StoreCommand = new Command(async () =>
        {
            var school = await _schoolService.GetSchool(Settings.SchoolCode);
            await Browser.OpenAsync($"{AppConstants.SchoolStoreBaseUri}{school.PageName}", BrowserLaunchMode.SystemPreferred);
        });
    }

    public ICommand StoreCommand
    {
        get;
        protected set
        {
            if (Equals(field, value))
                return;

            field = value;
            NotifyPropertyChanged(nameof(StoreCommand));
        }
    }
}
