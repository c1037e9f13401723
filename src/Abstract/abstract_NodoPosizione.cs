using System;
using Hangover.View;
using Xamarin.Essentials;

namespace Hangover.Abstract
{
    /// <summary>
    /// A node with a place on the map.
    /// </summary>
    public abstract class abstract_NodoPosizione : abstract_Nodo
    {
        public double latitude { get; set; }
        public double longitude { get; set; }

        public string ImmageUploadPath { get; set; }

        public event EventHandler positionChanged;

        private Location _posizione;
        public Location posizione
        {
            get { return _posizione; }
            set
            {
                _posizione = value;
                positionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Distance in km between this node and the given position.
        /// </summary>
        public double getDistanza(Location posizione)
        {
            return Location.CalculateDistance(new Location(latitude, longitude), posizione, DistanceUnits.Kilometers);
        }

        public abstract view_PinHangover getPin();
    }
}
