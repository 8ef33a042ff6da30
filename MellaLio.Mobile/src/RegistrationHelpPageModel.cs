/*
 * Registration help page that shows the contact details of the school passed as init data. It
 * offers commands to close the page, write an email, place a call and reset registrations. Init
 * must run before any command that reads School, because those commands use the contact fields of
 * School. Reset calls RemoveRegistrations with the current UTC date and then shows a confirmation
 * popup.
 */
using System;
using System.Windows.Input;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;

namespace MellaLio.Mobile
{
    public class RegistrationHelpPageModel : BasePageModel
    {
        readonly IRegistrationService _registrationService;
        SchoolRegistrationView _school;
        ICommand _callCommand;
        ICommand _closeCommand;
        ICommand _emailCommand;
        ICommand _resetCommand;

        public RegistrationHelpPageModel(IRegistrationService registrationService)
        {
            _registrationService = registrationService;

            CloseCommand = new Command(() =>
            {
                CoreMethods.PopPageModel(true, true);
            });

            EmailCommand = new Command(async () =>
            {
                // Passes the school's contact email address, which is empty on the default
                // SchoolRegistrationView created when no init data was given.
                await EmailHelpers.CreateEmailMessage("5-Star Students", School.ContactEmailAddress);
            });

            CallCommand = new Command(async () =>
            {
                // Builds a tel: URI from the school's phone number and asks the platform launcher
                // to open it; the returned success flag is not used.
                await Launcher.TryOpenAsync(new Uri($"tel:{School.ContactPhoneNumber}"));
            });

            ResetCommand = new Command(async () =>
            {
                // DateTime.UtcNow.Date is midnight of today's UTC date; the confirmation popup is
                // shown only after RemoveRegistrations completes.
                await _registrationService.RemoveRegistrations(DateTime.UtcNow.Date);
                Alert alert = new Alert("Reset Completed", "Registrations have been reset");
                await CoreMethods.PushPopupPageModel<NotificationAlertPageModel>(alert);
            });
        }

        public SchoolRegistrationView School
        {
            get => _school;
            set
            {
                if (Equals(_school, value))
                    return;

                _school = value;
                NotifyPropertyChanged();
            }
        }

        public override void Init(object initData)
        {
            base.Init(initData);
            // initData must be a SchoolRegistrationView when present; the direct cast throws
            // InvalidCastException for any other type.
            if (initData.IsNotNull())
                School = (SchoolRegistrationView) initData;
            else
                School = new SchoolRegistrationView();
        }

        public ICommand CloseCommand
        {
            get => _closeCommand;
            protected set
            {
                if (Equals(_closeCommand, value))
                    return;

                _closeCommand = value;
                NotifyPropertyChanged();
            }
        }

        public ICommand EmailCommand
        {
            get => _emailCommand;
            protected set
            {
                if (Equals(_emailCommand, value))
                    return;

                _emailCommand = value;
                NotifyPropertyChanged();
            }
        }

        public ICommand CallCommand
        {
            get => _callCommand;
            protected set
            {
                if (Equals(_callCommand, value))
                    return;

                _callCommand = value;
                NotifyPropertyChanged();
            }
        }

        public ICommand ResetCommand
        {
            get => _resetCommand;
            protected set
            {
                if (Equals(_resetCommand, value))
                    return;

                _resetCommand = value;
                NotifyPropertyChanged();
            }
        }
    }
}
