/*
 * Shell with four tabs whose icons are recolored to mark the selected tab. It also handles the
 * hardware back button and passes lifecycle calls to the page model bound to the page it lands on.
 * OnBackButtonPressed either runs the page's own back command or queues a ".." navigation through
 * ShellNavigate. OnNavigated reacts only to tab switches: it recolors the icons, pops the
 * previously left tab back to its root and tells the new page model its tab is appearing. The
 * _lastTab field carries the previous tab from one switch to the next.
 */
using MellaLio.Mobile.Helpers;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls.PlatformConfiguration;

namespace MellaLio.Mobile;

public partial class AppShell : Shell
{
    /// <summary>
    /// The shell item recorded at the last tab switch. It is null until the first switch, so that
    /// switch pops nothing.
    /// </summary>
    private ShellItem? _lastTab;
    public AppShell()
    {
        InitializeComponent();
        UpdateTabColors();
    }

    protected override bool OnBackButtonPressed()
    {
        // A page whose back behavior has a command of its own goes back through it.
        if (CurrentPage is { } page && GetBackButtonBehavior(page)?.Command is { } back)
            back.Execute(null);
        else
            ShellNavigate("..", null, true);
        // Returning true in every case means the platform's default back handling never runs.
        return true;
    }

    private static void ShellNavigate(string? route, object? parameter, bool animated)
    {
        // Navigation is queued on the main thread, so OnBackButtonPressed returns before the
        // navigation finishes.
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            await Current.GoToAsync(route ?? "", animated);

            //Wait for view to be initialized
            if (Current.CurrentPage is null) await Task.Delay(TimeSpan.FromMilliseconds(100));

            // Even after one 100 ms wait the page or its BasePageModel may be missing; then no
            // lifecycle call is made.
            if (Current.CurrentPage is { } currentPage && currentPage.BindingContext is BasePageModel basePageModel)
            {
                // A relative back route only reactivates the existing model, while any other route
                // first passes parameter through Init.
                if (route.Contains(".."))
                {
                    basePageModel.ViewIsAppearing();
                }
                else
                {
                    if (currentPage.BindingContext is BasePageModel viewModel)
                    {
                        viewModel.Init(parameter);
                        viewModel.ViewIsAppearing();
                    }
                }
            }
        });
    }

    private void UpdateTabColors()
    {
        // Walks item, section and content to the innermost selected element, which each tab below
        // is compared against.
        var currentTab = CurrentItem.CurrentItem.CurrentItem;
        
        HomeTab.Icon = new FontImageSource
        {
            FontFamily = "FontawesomeSolidPro",
            Glyph = "\uf015",
            Color = currentTab == HomeTab ? GetTabBarForegroundColor(this) : GetTabBarUnselectedColor(this),
            Size = 20
        };
        
        CheckIn.Icon = new FontImageSource
        {
            FontFamily = "FontawesomeSolidPro",
            Glyph = "\uf4fc",
            Color = currentTab == CheckIn ? GetTabBarForegroundColor(this) : GetTabBarUnselectedColor(this),
            Size = 20
        };

        RewardsTab.Icon = new FontImageSource
        {
            FontFamily = "FontawesomeSolidPro",
            Glyph = "\uf06b",
            Color = currentTab == RewardsTab ? GetTabBarForegroundColor(this) : GetTabBarUnselectedColor(this),
            Size = 20
        };
        
        MyID.Icon = new FontImageSource
        {
            FontFamily = "FontawesomeSolidPro",
            Glyph = "\uf2c2",
            Color = currentTab == MyID ? GetTabBarForegroundColor(this) : GetTabBarUnselectedColor(this),
            Size = 20
        };
    }
    
    public void PopAppShellStack()
    {
        // Swaps the whole main page for the AppShell that ServiceHelper returns, so this shell's
        // tab stacks are no longer shown.
        Application.Current!.MainPage = ServiceHelper.GetPage(typeof(AppShell));
    }

    protected override async void OnNavigated(ShellNavigatedEventArgs args)
    {
        base.OnNavigated(args);

        // Pushes and pops inside a tab end here without recoloring or notifying.
        if (args.Source != ShellNavigationSource.ShellSectionChanged) return;
        
        //Tab changed
        if (args.Source == ShellNavigationSource.ShellSectionChanged)
        {
            UpdateTabColors();

            //Pop to root page on previous tab
            if (_lastTab is { CurrentItem: { Navigation.NavigationStack.Count: > 1 } section })
                await section.Navigation.PopToRootAsync(false);
            // Set after the pop, so the next tab switch unwinds this tab.
            _lastTab = CurrentItem;
        }

        //Wait for view to be initialized
        if (Current.CurrentPage is null) await Task.Delay(TimeSpan.FromMilliseconds(100));

        if (Current.CurrentPage is { } currentPage && currentPage.BindingContext is BasePageModel basePageModel)
        {
            // Tab switches call ViewTabIsAppearing only, never Init.
            basePageModel.ViewTabIsAppearing();
        }
    }
}
