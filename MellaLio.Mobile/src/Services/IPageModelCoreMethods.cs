/*
 * Declares page-model navigation: push and pop with optional data, modal and animation flags,
 * returning to root, and resetting to login; pushed types must derive from BasePageModel.
 */
namespace MellaLio.Mobile.Services;

public interface IPageModelCoreMethods
{
    void PushPageModel<T>(bool animate = true, bool addToNavigationStack = true) where T : BasePageModel;

    void PushPageModel<T>(object data, bool modal = false, bool animate = true, bool addToNavigationStack = true) where T : BasePageModel;

    void PopPageModel(bool modal = false, bool animate = true, bool addToNavigationStack = true, bool clearNavigationStack = false);

    void PopPageModel(object data, bool modal = false, bool animate = true);

    void PopToRoot(bool animate);

    void ResetNavigationToLogin();
}
