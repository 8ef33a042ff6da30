/*
 * Holds the single survey invitation shown on a detail page. Init fills Survey from the navigation
 * data, and the setter raises a change notification only when the new value differs by Equals.
 */
using MellaLio.Mobile.Services;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Helpers;
using UXDivers.Mirimex;
using Microsoft.Maui.Networking;
using Controls.UserDialogs.Maui;
using Microsoft.Maui.ApplicationModel;

namespace MellaLio.Mobile;

public class MySurveyPageModel : BasePageModel
{
    #region Properties

    private SurveyInvitationView survey;

    public SurveyInvitationView Survey
    {
        get => survey;
        set
        {
            if (Equals(survey, value))
                return;

            survey = value;

            NotifyPropertyChanged(nameof(Survey));
        }
    }

    #endregion

    public override void Init(object initData)
    {
        // Null init data yields an empty SurveyInvitationView. Any non-null value of another type
        // makes the cast throw InvalidCastException.
        if (initData != null)
            Survey = (SurveyInvitationView)initData;
        else
            Survey = new SurveyInvitationView();
    }
}
