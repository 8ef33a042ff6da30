/*
 * Shows a person's photo page with a caption of grade and school year. The caption is built from
 * the person passed in and the app configuration for the stored school code. Init sets Person once
 * from navigation data, and every appearance reloads Configuration. Either setter raises a change
 * for the derived caption.
 */
using System.Windows.Input;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;
using JetBrains.Annotations;
using PropertyChanged;

namespace MellaLio.Mobile;

public class PhotoPageModel : BasePageModel
{
    private readonly ISchoolService _schoolService;
        
    public PhotoPageModel(ISchoolService schoolService)
    {
        _schoolService = schoolService;

        BackCommand = new Command(() =>
        {
            CoreMethods.PopPageModel(addToNavigationStack:false, clearNavigationStack:true);
        });
    }

    private AppConfigurationView? _configuration;

    [UsedImplicitly]
    public AppConfigurationView? Configuration
    {
        get => _configuration;
        set
        {
            if(Equals(_configuration, value))
                return;

            _configuration = value;

            // The caption reads this value, so its binding is told to refresh.
            NotifyPropertyChanged(nameof(GradeLevelSchoolYearDisplay));

            NotifyPropertyChanged();
        }
    }
        
    private PersonView? _person;
        
    [UsedImplicitly]
    public PersonView? Person
    {
        get => _person;
        set
        {
            if(Equals(_person, value))
                return;

            _person = value;

            NotifyPropertyChanged(nameof(GradeLevelSchoolYearDisplay));

            NotifyPropertyChanged();
        }
    }

    public override void Init(object initData)
    {
        // Null init data gives an empty PersonView. Any non-null value must be a PersonView, or
        // the cast throws.
        Person = initData != null ? (PersonView)initData : new PersonView();
    }

    /// <summary>
    /// Empty until both Configuration and Person are set. For example, GradeLevelDisplay "Grade 3"
    /// with SchoolYearName "Y" gives "Grade 3 (Y)".
    /// </summary>
    public string GradeLevelSchoolYearDisplay
    {
        get
        {
            if (Configuration.IsNotNull() && 
                Person.IsNotNull())
            {
                return $"{Person!.GradeLevelDisplay} ({Configuration!.SchoolYearName})";
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Unlike the notification pages, this page reloads the configuration on every appearance, not
    /// only the first.
    /// </summary>
    public override async void ViewIsAppearing()
    {
        await InitializePage();

        base.ViewIsAppearing();
    }

    private async Task InitializePage()
    {
        Configuration = await _schoolService.GetAppConfigurationView(Settings.SchoolCode);
    }

    private ICommand _backCommand = null!;

    public ICommand BackCommand
    {
        get => _backCommand;
        protected set
        {
            if(Equals(_backCommand, value))
                return;

            _backCommand = value;

            NotifyPropertyChanged();
        }
    }
}
