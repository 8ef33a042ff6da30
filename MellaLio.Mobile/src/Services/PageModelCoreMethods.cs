/*
 * Drives page navigation through the MAUI Shell, addressing each page model by a route built from
 * its type name. Push and pop calls build a route string for ShellNavigate, which navigates on the
 * main thread and then hands the data to the arriving page's model through Init or ReverseInit,
 * followed by ViewIsAppearing.
 */
using System;

namespace MellaLio.Mobile.Services;

public class PageModelCoreMethods : IPageModelCoreMethods
{
    public void PopToRoot(bool animate)
    {
        (Shell.Current as AppShell)?.PopAppShellStack();
    }
        
    public void ResetNavigationToLogin()
    {
        // Replacing MainPage drops the current shell and its whole navigation stack; the change is
        // queued on the main thread and happens after this method returns.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            Application.Current!.MainPage = new UnauthenticatedAppShell();
        });
    }
    
    public void PopPageModel(bool modal = false, bool animate = true, bool addToNavigationStack = true, bool clearNavigationStack = false)
    {
        // Clearing the stack goes back past every pushed page to the root of the current tab.
        var pops = clearNavigationStack ? Math.Max(1, Shell.Current.Navigation.NavigationStack.Count - 1) : 1;
        // With 4 pages on the stack, pops is 3 and the route is "../../.."; with 1 page, Math.Max
        // keeps pops at 1, so the route is ".." and never empty.
        ShellNavigate(string.Join("/", Enumerable.Repeat("..", pops)), null, animate);
    }
    
    public void PopPageModel(object? data, bool modal = false, bool animate = true)
    {
        ShellNavigate("..", data, animate);
    }

    public void PushPageModel<T>(bool animate = true, bool addToNavigationStack = true) where T : BasePageModel
    {
        ShellNavigate(TransformPageModelToShellRoute<T>() ?? "", null, animate);
    }

    public void PushPageModel<T>(object? data, bool modal = false, bool animate = true, bool addToNavigationStack = true) where T : BasePageModel
    {
        ShellNavigate(TransformPageModelToShellRoute<T>() ?? "", data, animate);
    }

    /// <summary>
    /// The route is the class name, so each page model must be registered as a Shell route under
    /// that exact name.
    /// </summary>
    private static string? TransformPageModelToShellRoute<T>() where T : BasePageModel
    {
        return typeof(T)?.Name ?? "";
    }

    private static void ShellNavigate(string route, object? parameter, bool animated)
    {
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            await Shell.Current.GoToAsync(route ?? "", animated);
        
            // If no page is current yet, this waits 100 ms once; if it is still null, no Init or
            // ReverseInit runs.
            if (Shell.Current.CurrentPage == null)
            {
                await Task.Delay(100);
            }
        
            var page = Shell.Current.CurrentPage;
        
            if (page != null && page.BindingContext is BasePageModel pageModel)
            {
                // Any route containing ".." counts as going back, so the revealed page gets
                // ReverseInit instead of Init.
                if (route.Contains(".."))
                {
                    pageModel.ReverseInit(parameter);
                    pageModel.ViewIsAppearing();
                }
                else
                {
                    if (page.BindingContext is BasePageModel pageModel2)
                    {
                        pageModel2.Init(parameter);
                        pageModel2.ViewIsAppearing();
                    }
                }
            }

        });
    }
}
