using System.Reflection;
using Controls.UserDialogs.Maui;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;
using Mopups.Services;

namespace MellaLio.Mobile.Tests;

/// <summary>
/// Popups and dialogs as the app uses them, on a started phone: a popup hands its result back to
/// the page model that opened it, server calls show the busy indicator until they end, and an
/// offline refresh shows a toast.
/// </summary>
[Collection("Device")]
public class StubsTests
{
    private class Offline : IConnectivity
    {
        public IEnumerable<ConnectionProfile> ConnectionProfiles => [];
        public NetworkAccess NetworkAccess => NetworkAccess.None;
        public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged { add { } remove { } }
    }

    private static T Top<T>() => Assert.IsType<T>(MopupService.Instance.PopupStack.Single().BindingContext);

    [Fact]
    public async Task HallPassPopups_HandTheChoiceBackToTheHallPassPage()
    {
        using var phone = new Harness();
        var hallPass = ServiceHelper.Resolve<HallPassPageModel>();
        var passes = new List<HallPassView> { new() { Code = "LIB", Name = "Library", Duration = 10 } };

        // Nothing chosen: the selection closes and the hall pass page shows why.
        await hallPass.CoreMethods.PushPopupPageModel<HallPassSelectionPageModel>(hallPass, passes);
        Top<HallPassSelectionPageModel>().AddCommand.Execute(null);
        Assert.Equal(ErrorMessages.HallPassNotSelected().Message, Top<ErrorAlertPageModel>().Alert.Message);
        Top<ErrorAlertPageModel>().CloseCommand.Execute(null);

        // A chosen pass comes back and goes on to the add confirmation; cancelling hands nothing back.
        await hallPass.CoreMethods.PushPopupPageModel<HallPassSelectionPageModel>(hallPass, passes);
        var selection = Top<HallPassSelectionPageModel>();
        selection.SelectedHallPass = selection.HallPasses[0];
        selection.AddCommand.Execute(null);
        Assert.Equal("Library", Top<ConfirmHallPassAddPageModel>().NewHallPass.HallPassName);
        Top<ConfirmHallPassAddPageModel>().CancelCommand.Execute(null);
        Assert.Empty(MopupService.Instance.PopupStack);
    }

    [Fact]
    public async Task ServerCallsShowBusyUntilTheyEnd_AndAnOfflineRefreshShowsAToast()
    {
        using var phone = new Harness();
        var dialogs = UserDialogs.Instance;
        var busy = new List<bool>();
        void Record(object sender, EventArgs e) => busy.Add(dialogs.IsBusy);
        dialogs.Changed += Record;
        await ServiceHelper.Resolve<IPersonService>().GetRemotePersonHallPass();
        dialogs.Changed -= Record;
        Assert.Equal([true, false], busy);

        var shown = dialogs.Toasts.Count;
        typeof(Connectivity).GetMethod("SetCurrent", BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, [new Offline()]);
        ServiceHelper.Resolve<SchoolDiscountsPageModel>().RefreshCommand.Execute(null);
        Assert.Equal("No Internet connection available", dialogs.Toasts.Skip(shown).Single().Message);
    }
}
