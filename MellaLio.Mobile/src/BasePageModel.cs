/*
 * Base class for the app's page models. The virtual Init and appearing hooks set the initialized
 * and appeared flags. IsBusy and Title raise change notifications, and PreviousPageModel and
 * CurrentPage link page models for navigation. The constructor resolves a CoreMethods helper from
 * the service container.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Controls.Internals;
using PropertyChanged;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Services;

namespace MellaLio.Mobile;

[AddINotifyPropertyChangedInterface]
[Preserve(AllMembers = true)]
public class BasePageModel : ObservableObject, IBasePageModel
{
	public BasePageModel()
	{
		// This is resolved from the container instead of being injected, so every subclass gets it
		// through the implicit base constructor call without adding a parameter.
		CoreMethods = ServiceHelper.Resolve<IPageModelCoreMethods>();
		// CurrentPage defaults to this page model. Subclasses set busy state through CurrentPage,
		// so pointing it at another page model moves the busy flag there.
		CurrentPage = this;
	}

    public BasePageModel PreviousPageModel { get; set; }
	public BasePageModel CurrentPage { get; set; }

    //When Multiple navigation service are used this is to make sure the viewmodel perform the navigation based on the navigation service that was used
    public string CurrentNavigationServiceName { get; set; }

    public bool IsInitialized { get; private set; }
    public virtual void ReverseInit(object returnedData)
    {
    }
    public virtual void Init(object initData)
    {
        IsInitialized = true;
	}

    bool _isBusy;
    public bool IsBusy
    {
        get => _isBusy;
        set
        {
            if (_isBusy == value)
                return;
            SetProperty(ref _isBusy, value);
		}
    }

    
    public bool HasAppeared { get; private set; }
    public virtual void ViewIsDisappearing()
    {
    }
    public virtual void ViewIsAppearing()
    {
        HasAppeared = true;
    }
    public virtual void ViewTabIsAppearing()
    {
        HasAppeared = true;
    }


    string _title;
    public string Title
    {
        get => _title;
        set
        {
            if (string.Equals(_title, value, StringComparison.Ordinal))
                return;
            SetProperty(ref _title, value);
		}
    }

    public IPageModelCoreMethods CoreMethods { get; set; }

    protected void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null) => OnPropertyChanged(propertyName);
}
