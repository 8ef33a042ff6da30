/*
 * Base page for modal screens, declaring bindable properties for a title, an icon (command, glyph,
 * font family, size and visibility) and a content view, which the shared XAML layout can bind to.
 * Setting ModalContent places that view into the grid named GridReference. Appearing and
 * disappearing events are forwarded to a view model when the BindingContext implements
 * IBasePageModel.
 */
using System.Windows.Input;

namespace MellaLio.Mobile;

public partial class BaseModalPage : ContentPage
{
    /// <summary>
    /// Title is a one-way bindable property that defaults to an empty string rather than null.
    /// </summary>
    public static readonly BindableProperty TitleProperty =
        BindableProperty.Create(
            nameof(Title),
            typeof(string),
            typeof(BaseModalPage),
            string.Empty,
            BindingMode.OneWay);

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set
        {
            // When the new value equals the current one, the setter returns before SetValue, so no
            // property change is raised; each property below follows the same guard.
            if (Equals(Title, value)) return;
            SetValue(TitleProperty, value);
            OnPropertyChanged();
        }
    }
    
    public static readonly BindableProperty IconCommandProperty =
        BindableProperty.Create(
            nameof(IconCommand),
            typeof(ICommand),
            typeof(BaseModalPage),
            default(ICommand),
            BindingMode.OneWay);

    public ICommand IconCommand
    {
        get => (ICommand)GetValue(IconCommandProperty);
        set
        {
            if (Equals(IconCommand, value)) return;
            SetValue(IconCommandProperty, value);
            OnPropertyChanged();
        }
    }
    
    public static readonly BindableProperty IconGlyphProperty =
        BindableProperty.Create(
            nameof(IconGlyph),
            typeof(string),
            typeof(BaseModalPage),
            null,
            BindingMode.OneWay);

    public string IconGlyph
    {
        get => (string)GetValue(IconGlyphProperty);
        set
        {
            if (Equals(IconGlyph, value)) return;
            SetValue(IconGlyphProperty, value);
            OnPropertyChanged();
        }
    }
    
    public static readonly BindableProperty IconFontFamilyProperty =
        BindableProperty.Create(
            nameof(IconFontFamily),
            typeof(string),
            typeof(BaseModalPage),
            null,
            BindingMode.OneWay);

    public string IconFontFamily
    {
        get => (string)GetValue(IconFontFamilyProperty);
        set
        {
            if (Equals(IconFontFamily, value)) return;
            SetValue(IconFontFamilyProperty, value);
            OnPropertyChanged();
        }
    }
    
    public static readonly BindableProperty IconSizeProperty =
        BindableProperty.Create(
            nameof(IconSize),
            typeof(double),
            typeof(BaseModalPage),
            0.0,
            BindingMode.OneWay);

    public double IconSize
    {
        get => (double)GetValue(IconSizeProperty);
        set
        {
            if (IconSize == value) return;
            SetValue(IconSizeProperty, value);
            OnPropertyChanged();
        }
    }
    
    /// <summary>
    /// The icon is visible by default, so a page must set this to false to hide it.
    /// </summary>
    public static readonly BindableProperty IconIsVisibleProperty =
        BindableProperty.Create(
            nameof(IconIsVisible),
            typeof(bool),
            typeof(BaseModalPage),
            true,
            BindingMode.OneWay);

    public bool IconIsVisible
    {
        get => (bool)GetValue(IconIsVisibleProperty);
        set
        {
            if (IconIsVisible == value) return;
            SetValue(IconIsVisibleProperty, value);
            OnPropertyChanged();
        }
    }
    
    /// <summary>
    /// The change callback adds the new view to GridReference at column 0, row 1, since the Grid
    /// Add overload takes the column before the row.
    /// </summary>
    public static readonly BindableProperty ModalContentProperty =
        BindableProperty.Create(
            nameof(ModalContent),
            typeof(View),
            typeof(BaseModalPage),
            null,
            BindingMode.OneWay,
            null,
            propertyChanged: (bindable, oldVal, newVal) =>
            {
                ((BaseModalPage)bindable).GridReference.Add((View)newVal, 0, 1);
            });

    public View ModalContent
    {
        get => (View)GetValue(ModalContentProperty);
        set
        {
            if (Equals(ModalContent, value)) return;
            SetValue(ModalContentProperty, value);
            OnPropertyChanged();
        }
    }

    public BaseModalPage()
    {
        // InitializeComponent creates GridReference from the XAML, and the ModalContent callback
        // depends on that grid existing.
        InitializeComponent();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // ViewIsAppearing is forwarded only when the BindingContext is an IBasePageModel whose
        // IsInitialized is true. A null or uninitialized model is skipped.
        if (BindingContext is not IBasePageModel {IsInitialized: true} viewModel)
        {
            return;
        }

        viewModel.ViewIsAppearing();
    }

    /// <summary>
    /// Unlike OnAppearing, this does not check IsInitialized. A model can therefore receive
    /// ViewIsDisappearing without an earlier ViewIsAppearing.
    /// </summary>
    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        (BindingContext as IBasePageModel)?.ViewIsDisappearing();
    }
}
