/*
 * Supplies a base page with bindable settings for a back button and a right-hand icon with its
 * font and command. At construction it fetches the navigation methods from the service helper. It
 * passes appearing and disappearing events to a page model set as binding context. A tap on the
 * back button goes back through the Shell back-button command if there is one, otherwise by
 * popping the page model.
 */
using System.Windows.Input;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Services;

namespace MellaLio.Mobile;

public partial class BasePage : ContentPage
{
    /// <summary>
    /// Pages show the back button unless they set this to false.
    /// </summary>
    public static readonly BindableProperty HasBackButtonProperty = BindableProperty.Create(nameof(HasBackButton), typeof(bool), typeof(BasePage), true, BindingMode.OneWay);

    public static readonly BindableProperty RightIconProperty = BindableProperty.Create(nameof(RightIcon), typeof(string), typeof(BasePage), string.Empty,
        BindingMode.OneWay);

    /// <summary>
    /// Icon glyphs are drawn in this font unless a page names another.
    /// </summary>
    public static readonly BindableProperty RightIconFontFamilyProperty = BindableProperty.Create(nameof(RightIconFontFamily), typeof(string),
        typeof(BasePage), "FontawesomeRegularPro", BindingMode.OneWay);

    public static readonly BindableProperty RightIconCommandProperty =
        BindableProperty.Create(nameof(RightIconCommand), typeof(ICommand), typeof(BasePage), default(ICommand),
            BindingMode.OneWay);

    /// <summary>
    /// Backing field for CoreMethods; the setter raises a change notice only when the value
    /// actually differs.
    /// </summary>
    IPageModelCoreMethods _coreMethods;
    
    public BasePage()
    {
        InitializeComponent();
        // Runs after InitializeComponent, so the XAML is loaded before the navigation methods are
        // resolved and the change notice is raised.
        CoreMethods = ServiceHelper.Resolve<IPageModelCoreMethods>();
    }

    public IPageModelCoreMethods CoreMethods
    {
        get => _coreMethods;
        set
        {
            if (Equals(_coreMethods, value)) return;
            _coreMethods = value;
            OnPropertyChanged();
        }
    }

    public bool HasBackButton
    {
        get => (bool)GetValue(HasBackButtonProperty);
        set
        {
            // Skips SetValue and the notice when the value is unchanged; bindings that set the
            // BindableProperty directly do not run this setter.
            if (Equals(HasBackButton, value)) return;
            SetValue(HasBackButtonProperty, value);
            OnPropertyChanged();
        }
    }

    public string RightIcon
    {
        get => (string)GetValue(RightIconProperty);
        set
        {
            if (string.Equals(RightIcon, value)) return;
            SetValue(RightIconProperty, value);
            OnPropertyChanged();
        }
    }

    public string RightIconFontFamily
    {
        get => (string)GetValue(RightIconFontFamilyProperty);
        set
        {
            if (string.Equals(RightIconFontFamily, value)) return;
            SetValue(RightIconFontFamilyProperty, value);
            OnPropertyChanged();
        }
    }

    public ICommand RightIconCommand
    {
        get => (ICommand)GetValue(RightIconCommandProperty);
        set
        {
            if (object.Equals(RightIconCommand, value)) return;
            SetValue(RightIconCommandProperty, value);
            OnPropertyChanged();
        }
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // A page model that is not yet initialized gets no appearing call, whereas disappearing
        // below is forwarded without that check.
        if (BindingContext is IBasePageModel pageModel && pageModel.IsInitialized)
        {
            pageModel.ViewIsAppearing();
        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        (BindingContext as IBasePageModel)?.ViewIsDisappearing();
    }

    void BackButtonTapped(object sender, TappedEventArgs e)
    {
        // The navigation runs on the main thread whatever thread raised the tap.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            try
            {
                // A page whose back behavior has a command of its own goes back through it.
                if (Shell.GetBackButtonBehavior(this)?.Command is { } back)
                    back.Execute(null);
                else
                    CoreMethods.PopPageModel(modal: false, animate: true);
            }
            catch (Exception)
            {
            }
        });
    }
}
