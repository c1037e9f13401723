// Stand-in for Xamarin.Essentials (SecureStorage, VersionTracking, Geolocation, Location): only the
// members the app calls. Device data lives in files in the folder named by HANGOVER_DEVICE.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    static class Dispositivo
    {
        public static string Cartella
        {
            get
            {
                string cartella = Environment.GetEnvironmentVariable("HANGOVER_DEVICE");
                if (string.IsNullOrEmpty(cartella))
                    cartella = Path.Combine(Path.GetTempPath(), "hangover-device");
                Directory.CreateDirectory(cartella);
                return cartella;
            }
        }
    }

    public static class SecureStorage
    {
        static string Percorso(string key) => Path.Combine(Dispositivo.Cartella, "securestorage." + key);

        public static Task<string> GetAsync(string key)
        {
            string path = Percorso(key);
            return Task.FromResult(File.Exists(path) ? File.ReadAllText(path) : null);
        }

        public static Task SetAsync(string key, string value)
        {
            File.WriteAllText(Percorso(key), value);
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            string path = Percorso(key);
            bool esisteva = File.Exists(path);
            File.Delete(path);
            return esisteva;
        }
    }

    public static class VersionTracking
    {
        // The first read on a device folder records the version there; "first launch ever" means no
        // version had been recorded in that folder before this run (a new folder is a new phone).
        static readonly Dictionary<string, bool> primoAvvio = new Dictionary<string, bool>();

        public static string CurrentVersion => Application.Current.GetType().Assembly.GetName().Version.ToString();

        public static bool IsFirstLaunchEver
        {
            get
            {
                string path = Path.Combine(Dispositivo.Cartella, "versiontracking");
                if (!primoAvvio.TryGetValue(path, out bool primo))
                {
                    primoAvvio[path] = primo = !File.Exists(path);
                    File.AppendAllText(path, CurrentVersion + Environment.NewLine);
                }
                return primo;
            }
        }
    }

    public enum GeolocationAccuracy
    {
        Medium
    }

    // The stand-in has one accuracy: the position it is given.
    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy)
        {
        }
    }

    public class FeatureNotEnabledException : InvalidOperationException
    {
        public FeatureNotEnabledException(string message) : base(message)
        {
        }
    }

    public static class Geolocation
    {
        // The phone's position is HANGOVER_POSITION ("lat,lon"); unset, location is off.
        public static Task<Location> GetLocationAsync(GeolocationRequest request)
        {
            string posizione = Environment.GetEnvironmentVariable("HANGOVER_POSITION");
            if (string.IsNullOrEmpty(posizione))
                throw new FeatureNotEnabledException("Location services are not enabled on device.");
            string[] parti = posizione.Split(',');
            return Task.FromResult(new Location(double.Parse(parti[0], CultureInfo.InvariantCulture), double.Parse(parti[1], CultureInfo.InvariantCulture)));
        }
    }

    public enum DistanceUnits
    {
        Kilometers
    }

    public class Location
    {
        public Location()
        {
        }

        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        // Great-circle (haversine) distance on a sphere of the Earth's mean radius.
        public static double CalculateDistance(Location locationStart, Location locationEnd, DistanceUnits units)
        {
            const double raggioKm = 6371.0;
            double lat1 = locationStart.Latitude * Math.PI / 180, lat2 = locationEnd.Latitude * Math.PI / 180;
            double dLat = lat2 - lat1, dLon = (locationEnd.Longitude - locationStart.Longitude) * Math.PI / 180;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return raggioKm * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }
    }
}
