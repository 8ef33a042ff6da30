/*
 * Holds the single poll invitation shown on a detail page. Init fills Poll from the navigation
 * data, and the Poll setter notifies bindings only when the new value is not Equals to the old
 * one.
 */
using MellaLio.Mobile.Services;
using MellaLio.Mobile.Models;

namespace MellaLio.Mobile;

public class MyPollPageModel : BasePageModel
{
    #region Properties

    private PollInvitationView poll;

    public PollInvitationView Poll
    {
        get => poll;
        set
        {
            if (Equals(poll, value))
                return;

            poll = value;

            NotifyPropertyChanged(nameof(Poll));
        }
    }

    #endregion

    public override void Init(object initData)
    {
        if (initData != null)
            Poll = (PollInvitationView)initData;
        else
            Poll = new PollInvitationView();
    }
}
