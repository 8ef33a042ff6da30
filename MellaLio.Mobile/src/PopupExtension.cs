/*
 * Extension methods on page-model navigation that push and pop Mopups popup pages through the
 * shared MopupService stack. Pushing resolves the popup page for a page-model type through
 * NavigationService, binds the data and an optional previous page model to it, and then pushes it.
 * Popping with a page model removes the popup first and then passes result data back to the
 * previous page model through ReverseInit. A full-screen activity indicator is shown and hidden by
 * looking for it in the popup stack.
 */
using MellaLio.Mobile.Services;
using Mopups.Pages;
using Mopups.Services;
using Raygun4Maui;

namespace MellaLio.Mobile;
public static class PopupExtension
{
    public static async Task PushPopupPageModel<T>(this IPageModelCoreMethods pageModelCoreMethods, object data = null, bool animate = true) where T : BasePageModel
    {

        // Forwards to the private overload, which binds the page with null as its previous page
        // model.
        await PushPopupPageModel<T>(data, animate);
    }

    public static async Task PushPopupPageModel<T>(this IPageModelCoreMethods pageModelCoreMethods, BasePageModel previousPageModel, object data = null, bool animate = true) where T : BasePageModel
    {

        await PushPopupPageModel<T>(previousPageModel, data, animate);
    }

    public static async Task PopPopupPageModel(this IPageModelCoreMethods pageModelCoreMethods, bool animate = true)
    {

        await MopupService.Instance.PopAsync(animate);
    }

    /// <summary>
    /// Removes the popup in the stack and calls <see cref="BasePageModel.ReverseInit"/> on the previous PageModel.
    /// </summary>
    public static async Task PopPopupPageModel(this IPageModelCoreMethods pageModelCoreMethods, BasePageModel pageModel, object data = null, bool animate = true)
    {
        try
        {
            // The pop comes before ReverseInit, so the previous page model gets the data only
            // after the popup has left the stack.
            await MopupService.Instance.PopAsync(animate);

            if (pageModel != null && pageModel.PreviousPageModel != null)
            {
                pageModel.PreviousPageModel.ReverseInit(data);
            }
        }
        catch (Exception ex)
        {
            // Any failure from the pop or from ReverseInit is reported to Raygun with the popup's
            // page model type name as a tag and is not rethrown. The caller therefore continues as
            // if the pop had succeeded.
            Dictionary<string, string> tags = new()
            {
                {"PageModel", pageModel?.GetType().Name }
            };

            await RaygunMauiClient.Current.SendInBackground(ex, null, tags, null);
				
		}
    }

    public static async Task PopAllPopups(this IPageModelCoreMethods pageModelCoreMethods)
    {

        await MopupService.Instance.PopAllAsync(true);
    }


    private static async Task PushPopupPageModel<T>(object data = null, bool animate = true) where T : BasePageModel
    {
        PopupPage page = NavigationService.ResolvePopupPageModel(typeof(T));
        NavigationService.BindingPageModel(data, page, typeof(T), null);

        // This match fails only when the resolved page is null, and that case reaches the
        // exception below.
        if (page is PopupPage popup)
        {

            await PushPopupPageModel(popup, animate);
            return;
        }

        throw new InvalidOperationException("Resolved page type is not PopupPage");
    }

    static async Task PushPopupPageModel<T>(BasePageModel previousPageModel, object data = null, bool animate = true) where T : BasePageModel
    {
        PopupPage page = NavigationService.ResolvePopupPageModel(typeof(T));
        NavigationService.BindingPageModel(data, page, typeof(T), previousPageModel);

        if (page is PopupPage popup)
        {

            await PushPopupPageModel(popup, animate);
            return;
        }

        throw new InvalidOperationException("Resolved page type is not PopupPage");
    }

    static async Task PushPopupPageModel(PopupPage page, bool animate = true)
    {
        try
        {
            await MopupService.Instance.PushAsync(page, animate);
        }
        catch (Exception)
        {
        }
    }

    public static async Task ShowActivityIndicator(this IPageModelCoreMethods pageModelCoreMethods)
    {
  
        var visibleIndicator = MopupService.Instance.PopupStack
        .OfType<FullScreenActivityIndicator>()
        .LastOrDefault();

        // Checking the stack first means repeated Show calls leave only one indicator, which is
        // pushed without animation.
        if (visibleIndicator == null)
        {

            await MopupService.Instance.PushAsync(new FullScreenActivityIndicator(), false);
        }
    }

    public static async Task HideActivityIndicator(this IPageModelCoreMethods pageModelCoreMethods)
    {

        var indicator = MopupService.Instance.PopupStack.OfType<FullScreenActivityIndicator>().LastOrDefault();

        // Calling Hide when no indicator is on the stack does nothing.
        if (indicator is null)
        {

            return;
        }

        await indicator.HidePopup();
    }

}
