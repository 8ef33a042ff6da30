/*
 * Shows one school event passed in as init data and offers two actions: opening its location in
 * the platform map app and opening its link in the browser. Init sets Event and turns ShowDetails
 * on, and both commands read Event at the moment they run, so they act on whatever event is
 * current then.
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
    public class SchoolEventPageModel : BasePageModel
    {
        private EventView _event;
        private bool _showDetails;
        private ICommand _mapCommand;
        private ICommand _linkCommand;

        public SchoolEventPageModel()
        {
            MapCommand = new Command(async () =>
            {
                // The event's latitude and longitude are cast to double for Location. Only
                // Map.OpenAsync sits inside the try, and any exception it throws is swallowed, so
                // a map that fails to open leaves the page unchanged.
                var location = new Location((double)Event.LocationLatitude, (double)Event.LocationLongitude);
                var options = new MapLaunchOptions { Name = Event.LocationName };
                try
                {
                    await Map.OpenAsync(location, options);
                }
                catch (Exception)
                {
                }
            });

            // Event.Link is parsed by the Uri constructor when the command runs and opened in the
            // system-preferred browser.
            LinkCommand = new Command(async () => await Browser.OpenAsync(new Uri(Event.Link), BrowserLaunchMode.SystemPreferred));
        }

        public EventView Event
        {
            get => _event;
            set
            {
                if (object.Equals(_event, value))
                    return;

                _event = value;
                NotifyPropertyChanged(nameof(Event));
            }
        }

        public bool ShowDetails
        {
            get { return _showDetails; }
            set
            {
                if (_showDetails == value)
                    return;

                _showDetails = value;
                NotifyPropertyChanged(nameof(ShowDetails));
            }
        }

        /// <summary>
        /// Init data other than an EventView fails the cast; with no data, an empty event is shown
        /// and details stay hidden.
        /// </summary>
        public override void Init(object initData)
        {
            if (initData != null)
            {
                Event = (EventView)initData;
                ShowDetails = true;
            }
            else
            {
                Event = new EventView();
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
