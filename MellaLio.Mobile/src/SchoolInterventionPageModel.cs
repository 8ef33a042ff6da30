/*
 * Holds one intervention for its detail page and exposes two commands: one opens the
 * intervention's location in the map app, the other opens its link in the system browser. Both
 * commands are built in the constructor and read Intervention each time they run, so they use
 * whatever Init or a later assignment has set. Init takes the intervention from the navigation
 * data and turns ShowDetails on. Without data it falls back to an empty intervention.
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
    /// Shows one intervention with its link and an option to open its location in the map app.
    /// </summary>
    public class SchoolInterventionPageModel : BasePageModel
    {
        private InterventionView _intervention;
        /// <summary>
        /// False until Init receives an intervention.
        /// </summary>
        private bool _showDetails;
        private ICommand _mapCommand;
        private ICommand _linkCommand;

        public SchoolInterventionPageModel()
        {
            MapCommand = new Command(async () =>
            {
                // The casts to double turn the stored coordinates into the values Location takes.
                // They run outside the try block, so any exception they throw is not swallowed.
                var location = new Location((double)Intervention.LocationLatitude, (double)Intervention.LocationLongitude);
                var options = new MapLaunchOptions { Name = Intervention.LocationName };
                // Any failure to launch the map is swallowed, so the command reports no error to
                // the user.
                try
                {
                    await Map.OpenAsync(location, options);
                }
                catch (Exception)
                {
                }
            });

            // Intervention.Link must hold an absolute URI for the Uri constructor.
            LinkCommand = new Command(async () => await Browser.OpenAsync(new Uri(Intervention.Link), BrowserLaunchMode.SystemPreferred));
        }

        public InterventionView Intervention
        {
            get => _intervention;
            set
            {
                if (object.Equals(_intervention, value))
                    return;

                _intervention = value;
                NotifyPropertyChanged(nameof(Intervention));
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

        public override void Init(object initData)
        {
            // Without init data the page holds an empty InterventionView with details hidden.
            if (initData != null)
            {
                // Throws InvalidCastException if the navigation data is not an InterventionView.
                Intervention = (InterventionView)initData;
                ShowDetails = true;
            }
            else
            {
                Intervention = new InterventionView();
            }
        }

        /// <summary>
        /// Assigned once in the constructor. The protected setter lets derived page models swap in
        /// another command.
        /// </summary>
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
