// Stand-in for Xamarin.Forms.Maps: a Map view that keeps its pins and the region it shows, pins
// that can be tapped (SendMarkerClick), and a Geocoder with no online service behind it.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Forms.Maps
{
    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }
    }

    public class MapSpan
    {
        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = latitudeDegrees;
            LongitudeDegrees = longitudeDegrees;
        }

        public Position Center { get; }

        public double LatitudeDegrees { get; }

        public double LongitudeDegrees { get; }
    }

    public enum MapType
    {
        Street
    }

    public class PinClickedEventArgs : EventArgs
    {
        public bool HideInfoWindow { get; set; }
    }

    public class Pin : Element
    {
        public string Label { get; set; }

        public string Address { get; set; }

        public Position Position { get; set; }

        public event EventHandler<PinClickedEventArgs> MarkerClicked;

        // A tap on the pin's marker; answers whether the handlers asked to hide the info window.
        public bool SendMarkerClick()
        {
            PinClickedEventArgs args = new PinClickedEventArgs();
            MarkerClicked?.Invoke(this, args);
            return args.HideInfoWindow;
        }
    }

    public class Map : View
    {
        public IList<Pin> Pins { get; } = new List<Pin>();

        public bool IsShowingUser { get; set; }

        public MapType MapType { get; set; }

        // The region last moved to (null until MoveToRegion is called).
        public MapSpan VisibleRegion { get; private set; }

        public void MoveToRegion(MapSpan mapSpan)
        {
            VisibleRegion = mapSpan;
        }
    }

    public class Geocoder
    {
        // No geocoding service is reachable from this device, so no address resolves.
        public Task<IEnumerable<Position>> GetPositionsForAddressAsync(string address)
        {
            return Task.FromResult<IEnumerable<Position>>(new List<Position>());
        }
    }
}
