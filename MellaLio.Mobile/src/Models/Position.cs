/*
 * Bindable position holding a status text, latitude, longitude and an integer distance. Each
 * setter returns early when the value is unchanged; otherwise it stores the value and raises
 * PropertyChanged. Numeric setters also notify their Display property, so bindings to the string
 * form refresh together with the raw value.
 */
using System.ComponentModel;

namespace MellaLio.Mobile.Models
{
    public class Position : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;

        private string _status;
        public string Status
        {
            get { return _status; }
            set
            {
                // The comparison is ordinal and case-sensitive, so "ok" to "OK" raises the event,
                // while null to null does not.
                if (string.Equals(_status, value, StringComparison.Ordinal))
                {
                    return;
                }

                _status = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Status)));
            }
        }

        private double _latitude;
        public double Latitude
        {
            get { return _latitude; }
            set
            {
                // Exact double equality is used. NaN never equals itself, so setting NaN again
                // still raises the events.
                if (_latitude == value)
                {
                    return;
                }

                _latitude = value;
                // Without this notification, views bound to LatitudeDisplay would keep showing the
                // old text, because that property has no backing field.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(LatitudeDisplay)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Latitude)));
            }
        }

        private double _longitude;
        public double Longitude
        {
            get { return _longitude; }
            set
            {
                if (_longitude == value)
                {
                    return;
                }

                _longitude = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(LongitudeDisplay)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Longitude)));
            }
        }


        private int _distanceFrom;
        public int DistanceFrom
        {
            get { return _distanceFrom; }
            set
            {
                if (_distanceFrom == value)
                {
                    return;
                }

                _distanceFrom = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DistanceFromDisplay)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DistanceFrom)));
            }
        }


        /// <summary>
        /// ToString uses the current culture, so 45.5 may display as "45,5" in cultures that use a
        /// comma.
        /// </summary>
        public string? LatitudeDisplay => Latitude.ToString();
        public string? LongitudeDisplay => Longitude.ToString();
        public string? DistanceFromDisplay => DistanceFrom.ToString();
    }
}
