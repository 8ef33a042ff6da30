/*
 * A reusable header view whose bindable properties let a hosting page configure it from XAML: a
 * view model, classroom and student flags, a title, and visibility switches for notifications, the
 * back button, a button, the menu and a user grid. Each CLR property is a thin wrapper over
 * GetValue and SetValue on its static BindableProperty, so bindings and code share one stored
 * value. Only ShowBackButton reacts to changes itself, writing straight to the named
 * BackButtonFrame. The constructor builds the XAML tree first, then records a platform value that
 * maps WinUI to Android.
 */
using UXDivers.Mirimex;

namespace MellaLio.Mobile
{
    public partial class Header : ContentView
    {
        #region ===================================== Fields =====================================
        /// <summary>
        /// Only set on WinUI, where it holds Android; on other platforms it keeps its default
        /// value.
        /// </summary>
        private readonly DevicePlatform _runtimePlatform;
        #endregion Fields
        #region ================================== Properties ===================================

        /// <summary>
        /// Bindable so the page can pass its view model in from XAML.
        /// </summary>
        public static readonly BindableProperty ViewModelProperty = BindableProperty.Create
            (
                nameof(ViewModel),
                typeof(BaseViewModel),
                typeof(Header)
            );
        public BaseViewModel? ViewModel
        {
            // GetValue returns object, and no default was given, so an unset view model comes back
            // as null and the nullable cast passes it through.
            get => (BaseViewModel?)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        /// <summary>
        /// Like the other flags in this view, this one is created without a default value, so for
        /// its bool type it reads false until a page sets it.
        /// </summary>
        public static readonly BindableProperty IsClassroomProperty = BindableProperty.Create
            (
                nameof(IsClassroom),
                typeof(bool),
                typeof(Header)
            );
        public bool IsClassroom
        {
            get => (bool)GetValue(IsClassroomProperty);
            set => SetValue(IsClassroomProperty, value);
        }

        public static readonly BindableProperty IsStudentProperty = BindableProperty.Create
            (
                nameof(IsStudent),
                typeof(bool),
                typeof(Header)
            );
        public bool IsStudent
        {
            get => (bool)GetValue(IsStudentProperty);
            set => SetValue(IsStudentProperty, value);
        }

        public static readonly BindableProperty ShowNotificationsProperty = BindableProperty.Create
            (
                nameof(ShowNotifications),
                typeof(bool),
                typeof(Header)
            );
        public bool ShowNotifications
        {
            get => (bool)GetValue(ShowNotificationsProperty);
            // Writing through SetValue rather than a backing field lets a XAML binding on
            // ShowNotifications update the header.
            set => SetValue(ShowNotificationsProperty, value);
        }

        /// <summary>
        /// The declaring type here is Header, and the change handler casts the bindable to
        /// Header.
        /// </summary>
        public static readonly BindableProperty ShowBackButtonProperty = BindableProperty.Create
            (
                nameof(ShowBackButton),
                typeof(bool),
                typeof(Header),
                propertyChanged: (bindable, oldValue, newValue) =>
                {
                    // The new value is applied directly to the header's back button frame, so
                    // visibility follows the property without a binding.
                    if (newValue is bool show)
                    {
                        ((Header)bindable).BackButtonFrame.IsVisible = show;
                    }
                }
            );

        /// <summary>
        /// SetValue raises the change handler only when the stored value actually changes, so
        /// assigning the current value again leaves BackButtonFrame untouched. The initial false
        /// default never triggers the handler either, so the frame keeps its XAML visibility until
        /// the first real change.
        /// </summary>
        public bool ShowBackButton
        {
            get => (bool)GetValue(ShowBackButtonProperty);
            set => SetValue(ShowBackButtonProperty, value);
        }

        public static readonly BindableProperty ShowButtonProperty = BindableProperty.Create
            (
                nameof(ShowButton),
                typeof(bool),
                typeof(Header)
            );
        public bool ShowButton
        {
            get => (bool)GetValue(ShowButtonProperty);
            set => SetValue(ShowButtonProperty, value);
        }
        public static readonly BindableProperty ShowMenuProperty = BindableProperty.Create
            (
                nameof(ShowMenu),
                typeof(bool),
                typeof(Header)
            );
        public bool ShowMenu
        {
            get => (bool)GetValue(ShowMenuProperty);
            set => SetValue(ShowMenuProperty, value);
        }

        /// <summary>
        /// This property is created without a default, so the title reads null until it is
        /// assigned.
        /// </summary>
        public static readonly BindableProperty TitleProperty = BindableProperty.Create
            (
                nameof(Title),
                typeof(string),
                typeof(Header)
            );
        /// <summary>
        /// Nullable, since the bindable property is created without a default value.
        /// </summary>
        public string? Title
        {
            get => (string?)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public static readonly BindableProperty UserGridVisibleProperty = BindableProperty.Create
            (
                nameof(UserGridVisible),
                typeof(bool),
                typeof(Header)
            );
        public bool UserGridVisible
        {
            get => (bool)GetValue(UserGridVisibleProperty);
            set => SetValue(UserGridVisibleProperty, value);
        }
        #endregion Properties

        #region =================================== Constructors ==================================
        public Header()
        {
            // Builds the named elements from XAML, including BackButtonFrame, which the
            // ShowBackButton handler writes to.
            InitializeComponent();
            // WinUI is mapped to Android so later platform checks treat the Windows build like
            // Android.
            var platform = DeviceInfo.Current.Platform;
            if (platform == DevicePlatform.WinUI)
            {
                // The field is readonly, so this constructor is the only place it can be set, and
                // the mapped value stays fixed for the life of the view.
                _runtimePlatform = DevicePlatform.Android;
            }
        }
        #endregion Constructors
    }
}
