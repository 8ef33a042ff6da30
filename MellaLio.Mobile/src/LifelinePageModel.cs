/*
 * Offers crisis contact actions. Each command either dials a fixed number or opens a prefilled
 * text message through the MAUI communication APIs, and a back command closes the page.
 * PlacePhoneCall and SendSms share the same pattern of turning platform failures into an error
 * alert popup instead of letting them escape the command. Init expects an AppConfigurationView and
 * closes the page when none is passed.
 */
using System.Windows.Input;
using MellaLio.Mobile.Models;
using CommunityToolkit.Maui.Views;

namespace MellaLio.Mobile;

public class LifelinePageModel : BasePageModel
{
    private AppConfigurationView _configuration;
    private ICommand _callLifelineEnglishCommand;
    private ICommand _callLifelineSpanishCommand;
    private ICommand _textCrisisCommand;
    private ICommand _callViolenceCommand;
    private ICommand _textViolenceCommand;
    private ICommand _backCommand;

    public AppConfigurationView Configuration
    {
        get => _configuration;
        set
        {
            if (object.Equals(_configuration, value))
                return;

            _configuration = value;
            NotifyPropertyChanged();
        }
    }


    public ICommand CallLifelineEnglishCommand
    {
        get => _callLifelineEnglishCommand;
        set
        {
            if (object.Equals(_callLifelineEnglishCommand, value))
                return;

            _callLifelineEnglishCommand = value;
            NotifyPropertyChanged();
        }
    }

    public ICommand CallLifelineSpanishCommand
    {
        get => _callLifelineSpanishCommand;
        set
        {
            if (object.Equals(_callLifelineSpanishCommand, value))
                return;

            _callLifelineSpanishCommand = value;
            NotifyPropertyChanged();
        }
    }

    public ICommand TextCrisisCommand
    {
        get => _textCrisisCommand;
        set
        {
            if (object.Equals(_textCrisisCommand, value))
                return;

            _textCrisisCommand = value;
            NotifyPropertyChanged();
        }
    }

    public ICommand CallViolenceCommand
    {
        get => _callViolenceCommand;
        set
        {
            if (object.Equals(_callViolenceCommand, value))
                return;

            _callViolenceCommand = value;
            NotifyPropertyChanged();
        }
    }

    public ICommand TextViolenceCommand
    {
        get => _textViolenceCommand;
        set
        {
            if (object.Equals(_textViolenceCommand, value))
                return;

            _textViolenceCommand = value;
            NotifyPropertyChanged();
        }
    }

    public ICommand BackCommand
    {
        get => _backCommand;
        set
        {
            if (object.Equals(_backCommand, value))
                return;

            _backCommand = value;
            NotifyPropertyChanged();
        }
    }
    public LifelinePageModel()
    {

        // Command runs these async lambdas without awaiting them, so the helpers catch their own
        // exceptions and report them as popups.
        CallLifelineEnglishCommand = new Command(async () =>
        {
            await PlacePhoneCall("988");
        });

        CallLifelineSpanishCommand = new Command(async () =>
        {
            await PlacePhoneCall("18886289454");
        });

        TextCrisisCommand = new Command(async () =>
        {
            // SendSms takes the message body first and the recipient second. Here the first string
            // is the text placed in the draft, and the second is the number it is addressed to.
            await SendSms("HOME", "741741");
        });

        CallViolenceCommand = new Command(async () =>
        {
            await PlacePhoneCall("18007997233");
        });

        TextViolenceCommand = new Command(async () =>
        {
            await SendSms("START", "88788");
        });

        BackCommand = new Command(() =>
        {
            CoreMethods.PopPageModel(false, true);
        });
    }

    /// <summary>
    /// Follows the same contract as the leaderboard page model: a non-null argument is cast to
    /// AppConfigurationView, and a missing one closes the page at once.
    /// </summary>
    public override void Init(object initData)
    {
        if (initData is not null)
        {
            Configuration = (AppConfigurationView)initData;
        }
        else
        {
            CoreMethods.PopPageModel(false, true);
        }
    }

    /// <summary>
    /// PhoneDialer.Open is synchronous; the method is async only so its error handlers can await
    /// the popup. An ArgumentNullException ends the call with no message. An unsupported device
    /// gets a specific alert, and any other exception gets a generic one. The specific catch must
    /// come before the general Exception catch.
    /// </summary>
    private async Task PlacePhoneCall(string number)
    {
        try
        {
            Microsoft.Maui.ApplicationModel.Communication.PhoneDialer.Open(number);
        }
        catch (ArgumentNullException)
        {
        }
        catch (Microsoft.Maui.ApplicationModel.FeatureNotSupportedException)
        {
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(new Alert("Not Supported", "Sorry, this device does not support phone dialing"));
        }
        catch (Exception)
        {
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(new Alert("Error", "Sorry, there was an issue dialing this phone number"));
        }
    }

    /// <summary>
    /// ComposeAsync opens the platform messaging app with the draft filled in, and the user still
    /// sends it. The recipient is wrapped in a one-element array because SmsMessage takes a list of
    /// recipients. There is no separate ArgumentNullException case here, so that failure shows the
    /// generic alert.
    /// </summary>
    private async Task SendSms(string messageText, string recipient)
    {
        try
        {
            await Microsoft.Maui.ApplicationModel.Communication.Sms.ComposeAsync(new Microsoft.Maui.ApplicationModel.Communication.SmsMessage(messageText, new[] { recipient }));
        }
        catch (Microsoft.Maui.ApplicationModel.FeatureNotSupportedException)
        {
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(new Alert("Not Supported", "Sorry, this device does not support text messaging"));
        }
        catch (Exception)
        {
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(new Alert("Error", "Sorry, there was an issue starting this text message"));
        }
    }
}
