/*
 * Holds one flex session date handed in as init data and exposes two commands that read Session
 * each time they run. MapCommand opens the map app at the session's coordinates under its location
 * name and ignores any failure of the map call. LinkCommand opens the session link in the
 * system-preferred browser.
 */
using System;
using System.Windows.Input;
using MellaLio.Mobile.Models;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Controls;
#pragma warning disable 1591
namespace MellaLio.Mobile
{
    /// <summary>
    /// Shows one flex session on one date with its link and an option to open its location in the
    /// map app.
    /// </summary>
    public class SchoolFlexSessionPageModel : BasePageModel
    {
        private FlexTrackSessionDateView _session;
        private ICommand _mapCommand;
        private ICommand _linkCommand;

        public SchoolFlexSessionPageModel()
        {
            MapCommand = new Command(async () =>
            {
                // Only the Map.OpenAsync call sits inside the try, and an exception from it is
                // caught and dropped without a message.
                var location = new Location((double)Session.SessionLocationLatitude, (double)Session.SessionLocationLongitude);
                var options = new MapLaunchOptions { Name = Session.SessionLocationName };
                try
                {
                    await Map.OpenAsync(location, options);
                }
                catch (Exception)
                {
                }
            });

            // Session.SessionLink must hold an absolute URI for the Uri constructor.
            LinkCommand = new Command(async () => await Browser.OpenAsync(new Uri(Session.SessionLink), BrowserLaunchMode.SystemPreferred));
        }

        /// <summary>
        /// The commands read Session when they run, so they always act on the value set last.
        /// </summary>
        public FlexTrackSessionDateView Session
        {
            get => _session;
            set
            {
                if (object.Equals(_session, value))
                    return;

                _session = value;
                NotifyPropertyChanged(nameof(Session));
            }
        }

        /// <summary>
        /// A non-null initData must be a FlexTrackSessionDateView, or the cast throws
        /// InvalidCastException.
        /// </summary>
        public override void Init(object initData)
        {
            // Without init data the page holds an empty FlexTrackSessionDateView.
            if (initData != null)
            {
                Session = (FlexTrackSessionDateView)initData;
            }
            else
            {
                Session = new FlexTrackSessionDateView();
            }
        }

        public ICommand MapCommand
        {
            get { return _mapCommand; }
            protected set
            {
                if (object.Equals(_mapCommand, value))
                    return;

                _mapCommand = value;
                NotifyPropertyChanged(nameof(MapCommand));
            }
        }

        public ICommand LinkCommand
        {
            get { return _linkCommand; }
            protected set
            {
                if (object.Equals(_linkCommand, value))
                    return;

                _linkCommand = value;
                NotifyPropertyChanged(nameof(LinkCommand));
            }
        }
    }
}
