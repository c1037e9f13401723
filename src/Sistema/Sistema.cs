/*
 * Wraps device services for the app. These cover runtime permissions for camera, storage and
 * location, photo capture and gallery picking, the current position, mail, phone, maps and browser
 * launching, and the current date as a Unix timestamp. Permission and media results come back in
 * small wrapper objects whose code is "200" on success or "500" on failure, with a message and an
 * optional payload. ottieniPosizioneAsync reuses the location permission check before reading the
 * position. The camera paths request Camera and Storage together and call themselves again once
 * both are granted.
 */
using System;
using Plugin.Permissions;
using System.Collections.Generic;
using Xamarin.Forms;
using Plugin.Permissions.Abstractions;
using Xamarin.Essentials;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Hangover.Converter;
using System.Threading.Tasks;
using Hangover.PersistanceStorage;

namespace Hangover.Sistema
{

    public class Sistema
    {
        /// <summary>
        /// Row model for a key/value list. Parametro starts empty and the text colour starts at a
        /// fixed hex value.
        /// </summary>
        public class InfoLista
        {
            public String Chiave { get; set; }
            public String Parametro { get; set; }
            public Color ColoreTesto { get; set; }
            public String Id { get; set; }

            public InfoLista()
            {
                ColoreTesto = Color.FromHex("#FF7F00");
                Parametro = "";
            }
        }

        /// <summary>
        /// Variant of InfoLista that carries a font and a left inset of 5 units, with no inset on
        /// the other sides.
        /// </summary>
        public class RigaBold : InfoLista
        {
            public Font font { get; set; }
            public Thickness tickness { get; set; }

            public RigaBold()
            {
                tickness = new Thickness(5, 0, 0, 0);
            }
        }

        /// <summary>
        /// The kinds of permission that autorizzaAsync can be asked for.
        /// </summary>
        public enum enum_Autorizzazione
        {
            CAMERA,
            POSIZIONE,
            NOTIFICHE
        }

        private static readonly Sistema instance = new Sistema();
        public static Sistema Instance => instance;

        /// <summary>
        /// CAMERA and POSIZIONE map to their check tasks. NOTIFICHE matches no case and returns
        /// null instead of a task, so a caller must test for null before awaiting.
        /// </summary>
        public Task<authWrapper> autorizzaAsync(enum_Autorizzazione auth)
        {
            switch (auth)
            {
                case enum_Autorizzazione.CAMERA:
                    return autorizzaCameraAsync();
                case enum_Autorizzazione.POSIZIONE:
                    return autorizzaGeolocalizzazioneAsync();
            }

            return null;

        }

        /// <summary>
        /// Checks Storage and Camera and, if either is not granted, asks for both in a single
        /// request. An exception anywhere becomes a 500 wrapper carrying the exception message.
        /// </summary>
        private async Task<authWrapper> autorizzaCameraAsync()
        {
            try
            {
                PermissionStatus storageStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
                PermissionStatus permissionStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
                if (permissionStatus != PermissionStatus.Granted || storageStatus != PermissionStatus.Granted)
                {
                    Dictionary<Permission, PermissionStatus> results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Camera, Permission.Storage });
                    permissionStatus = results[Permission.Camera];
                    storageStatus = results[Permission.Storage];
                    // A refusal ends here; once both are granted the check runs again.
                    if (permissionStatus != PermissionStatus.Granted || storageStatus != PermissionStatus.Granted)
                    {
                        return new authWrapper { code = "500", message = AppResources.lbl_camera_permission };
                    }
                    return await autorizzaCameraAsync();
                }
                else if (permissionStatus == PermissionStatus.Granted && storageStatus == PermissionStatus.Granted)
                {
                    return new authWrapper { code= "200", message="ok" };  
                }
            }
            catch (Exception ex)
            {
                return new authWrapper { code = "500", message = ex.Message };
            }

            return new authWrapper { code = "200", message="ok"};
        }

        /// <summary>
        /// Any status other than Granted triggers a request. Only a Granted result returns success;
        /// every other outcome falls through to the location error below.
        /// </summary>
        private async Task<authWrapper> autorizzaGeolocalizzazioneAsync()
        {
            try
            {
                PermissionStatus permissionStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);
                if (permissionStatus != PermissionStatus.Granted || permissionStatus == PermissionStatus.Unknown || permissionStatus == PermissionStatus.Denied || permissionStatus == PermissionStatus.Disabled)
                {
                    Dictionary<Permission, PermissionStatus> results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Location });
                    // Guards the lookup against a result with no Location entry. In that case the
                    // earlier status, which is not Granted, is kept and the method ends with the
                    // location error.
                    if (results.ContainsKey(Permission.Location))
                    {
                        permissionStatus = results[Permission.Location];
                    }

                    if (permissionStatus == PermissionStatus.Granted)
                    {
                        return new authWrapper { code = "200", message = "ok" };
                    }
                }
                else if (permissionStatus == PermissionStatus.Granted)
                {
                    return new authWrapper { code = "200", message = "ok" };
                }
            }
            catch (Exception ex)
            {
                return new authWrapper { code = "500", message = ex.Message };
            }

            // A request that ends without Granted falls through here.
            return new authWrapper { code = "500", message = AppResources.lbl_postion_permission };

        }

        /// <summary>
        /// The position is read only after a successful permission check. A failed check copies its
        /// code and message into the returned wrapper and leaves posizione null.
        /// </summary>
        public async Task<positionWrapper> ottieniPosizioneAsync()
        {
            authWrapper authReturn = await autorizzaGeolocalizzazioneAsync();
            if (!authReturn.isSuccessFull()) {
                return new positionWrapper { code = authReturn.code, message = authReturn.message };
            }
            try
            {
                // Medium accuracy is requested. Any exception from the lookup becomes a 500
                // wrapper with the exception message.
                GeolocationRequest request = new GeolocationRequest(GeolocationAccuracy.Medium);
                Location location = await Geolocation.GetLocationAsync(request);
                return new positionWrapper { code = "200", message = "ok", posizione = location };
            }
            catch (Exception ex)
            {
                return new positionWrapper { code = "500", message = ex.Message };
            }
        }

        /// <summary>
        /// Initialize must finish before the support flags are read. No permission is checked on
        /// this path, and the picked photo is scaled to 35 percent without metadata.
        /// </summary>
        public async Task<cameraWrapper> apriGalleriaAsync()
        {
            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                return new cameraWrapper { code = "500", message = AppResources.lbl_no_camera_available };
            }

            MediaFile file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
            {
                PhotoSize = PhotoSize.Custom,
                CustomPhotoSize = 35,
                SaveMetaData = false,
            });

            return new cameraWrapper { code = "200", message = "ok", file = file };
        }

        /// <summary>
        /// Shared result shape for the device calls. isSuccessFull calls Equals on code, so code
        /// must be set before it is called.
        /// </summary>
        public class authWrapper
        {
            public String message;
            public String code;
            public Boolean isSuccessFull()
            {
                return code.Equals("200");
            }
        }

        /// <summary>
        /// Adds the picked or captured photo to the result.
        /// </summary>
        public class cameraWrapper : authWrapper
        {
            public MediaFile file;
        }

        /// <summary>
        /// Adds the location read by ottieniPosizioneAsync.
        /// </summary>
        public class positionWrapper : authWrapper
        {
            public Location posizione;
        }

        /// <summary>
        /// Uses the same permission handshake as autorizzaCameraAsync. After a successful request
        /// the method calls itself, so the second pass sees both permissions granted and reaches
        /// the capture branch. That branch also needs a camera that is available and supports
        /// taking photos.
        /// </summary>
        public async Task<cameraWrapper> apriFotocameraAsync(String nomeFile)
        {
            await CrossMedia.Current.Initialize();

            try
            {
                PermissionStatus storageStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
                PermissionStatus permissionStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
                if (permissionStatus != PermissionStatus.Granted || storageStatus != PermissionStatus.Granted)
                {
                    Dictionary<Permission, PermissionStatus> results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Camera, Permission.Storage });
                    permissionStatus = results[Permission.Camera];
                    storageStatus = results[Permission.Storage];
                    if (permissionStatus != PermissionStatus.Granted || storageStatus != PermissionStatus.Granted)
                    {
                        return new cameraWrapper { code = "500", message = AppResources.lbl_camera_permission };
                    }
                    return await apriFotocameraAsync(nomeFile);
                }
                else if (permissionStatus == PermissionStatus.Granted && storageStatus == PermissionStatus.Granted)
                {
                    if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                    {
                        return new cameraWrapper { code = "500", message = AppResources.lbl_no_camera_available };

                    }

                    // The file name is nomeFile plus ".jpg"; for example, "u42" becomes "u42.jpg"
                    // in the Hangover_profile directory. The photo is also saved to the album,
                    // scaled to 35 percent and stored without metadata.
                    MediaFile file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                    {
                        PhotoSize = PhotoSize.Custom,
                        CustomPhotoSize = 35,
                        Directory = "Hangover_profile",
                        Name = nomeFile + ".jpg",
                        SaveToAlbum = true,
                        AllowCropping = true,
                        SaveMetaData = false
                    });

                    return new cameraWrapper { code = "200", message = "ok.", file = file };
                }
                else
                {
                    return new cameraWrapper { code = "200", message = AppResources.lbl_camera_permission };
                }
            }
            catch (Exception ex)
            {
                return new cameraWrapper { code = "500", message = ex.Message };
            }
        }

        /// <summary>
        /// Opens the mail client through a mailto: URI. Any failure is reported through
        /// App.mostraErrore with the exception message instead of propagating.
        /// </summary>
        public void apriPosta(String email)
        {
            try
            {
                Device.OpenUri(new Uri("mailto:" + email));
            }
            catch (Exception ex)
            {
                 App.mostraErrore("Si è verificato un errore \n" + ex.Message);
            }
        }

        /// <summary>
        /// Same pattern as apriPosta, using a tel: URI.
        /// </summary>
        public void apriTelefono(String telefono)
        {
            try
            {
                Device.OpenUri(new Uri("tel:" + telefono));
            }
            catch (Exception ex)
            {
                App.mostraErrore("Si è verificato un errore \n" + ex.Message);
            }
        }

        /// <summary>
        /// Device local time now, converted to a Unix timestamp by converter_DateTime.
        /// </summary>
        public Int64 getDataLocale()
        {
            return converter_DateTime.DataTimeToUnixTimeStamp(DateTime.Now);
        }

        /// <summary>
        /// Uses today's date at midnight, so every call on the same day returns the same value.
        /// </summary>
        public Int64 getDataNoTime()
        {
            return converter_DateTime.DataTimeToUnixTimeStamp(DateTime.Now.Date);
        }


        /// <summary>
        /// Starts from the device clock and replaces it with the PersistanceStorage value when that
        /// call succeeds. A failed lookup still yields a device timestamp.
        /// </summary>
        public async Task<Int64> getDataAsync()
        {
            Int64 oggi = converter_DateTime.DataTimeToUnixTimeStamp(DateTime.Now);

            PersistanceStorage.PersistanceStorage.dataWrapper risultato = await PersistanceStorage.PersistanceStorage.Instance.getDataAsync();
            if (risultato.isSuccessFull())
            {
                oggi = risultato.data;
            }

            return oggi;
        }

        public Int64 getData()
        {
            return converter_DateTime.DataTimeToUnixTimeStamp(DateTime.Now);
        }

        private int compressioneDaStream(MediaFile input)
        {
            Image image = immagineDaStream(input);

            Double W = image.Width;
            if (W >= 3500)
            {
                return 1;
            }
            else if (W > 2000 && W <= 3500)
            {
                return 2;
            }

            return 3;
        }

        /// <summary>
        /// Android gets a Google Maps URL with the coordinates, the escaped venue name in
        /// parentheses and zoom 15. Other platforms get an Apple Maps query built from the address.
        /// </summary>
        public void apriNavigatore(Model.Locale locale)
        {
            Uri url;
            if (Device.RuntimePlatform == Device.Android)
            {
                // Commas become dots because ToString follows the current culture, which may write
                // 45,07 where the URL needs 45.07.
                url = new Uri("http://maps.google.com/maps?q=" + locale.latitude.ToString().Replace(",", ".")
                    + "," + locale.longitude.ToString().Replace(",", ".") + "(" + Uri.EscapeDataString(locale.Nome) + ")&z=15");

            }
            else
            {
                    // UrlEncode escapes the address for the query string; for example, spaces
                    // become "+".
                    url = new Uri(String.Format($"http://maps.apple.com/?q={System.Net.WebUtility.UrlEncode(locale.Indirizzo)}"));
            }

            Device.OpenUri(url);
        }

        /// <summary>
        /// The stream lambda runs when the image source is loaded, not during this call. When it
        /// runs, it takes the stream from input and then disposes input.
        /// </summary>
        public Image immagineDaStream(MediaFile input)
        {
            Image image = new Image();
            try
            {
                image.Source = ImageSource.FromStream(() =>
                {
                    var stream = input.GetStream();
                    input.Dispose();
                    return stream;
                });

                return image;
            }
            catch (System.IO.IOException)
            {
            }
            return image;
        }

        public void apriBrowserInternet(String address)
        {
            try
            {
                String url = address;
                if (!address.Contains("http://") && !address.Contains("https://"))
                {
                    url = "http://" + address;
                }

                Device.OpenUri(new Uri(url));
            } catch (Exception ex)
            {
                App.mostraErrore(ex.Message);
            }
            
            
        }
    }
}
