/*
 * Page model contract covering navigation links, title, busy and lifecycle flags, and hooks for
 * initial data, returned data and appearance; only implementers can set IsInitialized and
 * HasAppeared.
 */
using MellaLio.Mobile.Services;

namespace MellaLio.Mobile;

public interface IBasePageModel
{
  BasePageModel PreviousPageModel { get; set; }
  BasePageModel CurrentPage { get; set; }
  string CurrentNavigationServiceName { get; set; }
  string Title { get; set; }
  bool IsBusy { get; set; }
  bool IsInitialized { get; }
  bool HasAppeared { get; }
  IPageModelCoreMethods CoreMethods { get; set; }
  void Init(object initData);
  void ReverseInit(object returnedData);
  void ViewTabIsAppearing();
  void ViewIsAppearing();
  void ViewIsDisappearing();
}
