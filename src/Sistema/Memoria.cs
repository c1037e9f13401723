/*
 * Persists login credentials and small app state. The email and JSON-serialized values go to the
 * cross-platform settings store, while the password goes to SecureStorage. Reading credentials
 * first moves any password still held in plain settings into SecureStorage. The login checks
 * compare the incoming identity with the stored one and clear both stores when they differ.
 * Tutorial flags are stored as JSON booleans under fixed keys.
 */
using System;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Newtonsoft.Json;
using Xamarin.Forms;
using System.Collections.Generic;
using Xamarin.Essentials;

namespace Hangover.Sistema
{
    public class Memoria
    {
        /// <summary>
        /// Keys for the settings store. HAS_USER_SEEN is a prefix that is joined with a page type
        /// name.
        /// </summary>
        public static readonly string LAST_LOGGED_USER = "last_logged_user";
        public static readonly string DOES_USER_WANT_TO_SEE_TUTORIAL = "does_user_want_to_see_tutorial";
        public static readonly string HAS_USER_SEEN = "has_user_seen";

        private static readonly Memoria instance = new Memoria();
        public static Memoria Instance => instance;

        /// <summary>
        /// A null password deletes the secure entry. The plain settings "password" key is removed
        /// either way, so afterwards the password can exist only in SecureStorage.
        /// </summary>
        public void setCredenziali(String email, String password)
        {
            ISettings settings = CrossSettings.Current;
            settings.AddOrUpdateValue("email", email);
            if (password != null)
            {
                // Blocks on the async write so the value is stored before the method returns.
                SecureStorage.SetAsync("password", password).GetAwaiter().GetResult();
            }
            else
            {
                SecureStorage.Remove("password");
            }
            settings.Remove("password");
        }

        /// <summary>
        /// Both slots stay null unless the email and the password are both found. Callers therefore
        /// get either a full pair or two nulls.
        /// </summary>
        public String[] getCredenziali()
        {
            ISettings settings = CrossSettings.Current;
            String[] credenziali = new String[2];
            String email = settings.GetValueOrDefault("email", null);
            String password = leggiPassword(settings);
            if (email != null && password != null)
            {
                credenziali[0] = email;
                credenziali[1] = password;
            }

            return credenziali;
        }

        /// <summary>
        /// A password still found in plain settings is copied into SecureStorage and removed from
        /// settings before it is returned. Otherwise the secure value is read.
        /// </summary>
        private String leggiPassword(ISettings settings)
        {
            String precedente = settings.GetValueOrDefault("password", null);
            if (precedente != null)
            {
                SecureStorage.SetAsync("password", precedente).GetAwaiter().GetResult();
                settings.Remove("password");
                return precedente;
            }

            return SecureStorage.GetAsync("password").GetAwaiter().GetResult();
        }

        /// <summary>
        /// Clears every settings key, then the secure password.
        /// </summary>
        public void pulisciMemoria()
        {
            CrossSettings.Current.Clear();
            SecureStorage.Remove("password");
        }

        public Boolean isInMemoria(String valore)
        {
            return CrossSettings.Current.Contains(valore);
        }


        /// <summary>
        /// Returns the raw stored string, which is JSON text for values saved by
        /// salvaOggettoMemoria, or null when the key is absent.
        /// </summary>
        public String caricaOggettoMemoria(String nome)
        {
            if (isInMemoria(nome))
            {
                return CrossSettings.Current.GetValueOrDefault(nome, null);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Values are stored as JSON text; for example, false is stored as "false". If serializing
        /// or storing fails, nothing is raised and any earlier value stays in place.
        /// </summary>
        public void salvaOggettoMemoria(String nome, Object ogg)
        {
            try
            {
                String oggS = JsonConvert.SerializeObject(ogg);
                CrossSettings.Current.AddOrUpdateValue(nome, oggS);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// getCredenziali yields nulls unless both values are stored. So a login with a non-null
        /// email and no stored pair also clears memory.
        /// </summary>
        public void isNewLogin(String email, String password)
        {
            String[] credenziali = getCredenziali();
            // Memory is wiped when the email or the password differs from the stored ones.
            if (credenziali[0] != email || credenziali[1] != password)
            {
                pulisciMemoria();
            }
        }

        /// <summary>
        /// Memory is cleared only when a last user is stored and differs from userID. With no
        /// stored user, nothing is wiped.
        /// </summary>
        public void isLoginNewAccount(String userID)
        {
            // The stored value is JSON text, so it is read back before comparing it with userID.
            if (isInMemoria(LAST_LOGGED_USER) && !JsonConvert.DeserializeObject<String>(caricaOggettoMemoria(LAST_LOGGED_USER)).Equals(userID))
            {
                pulisciMemoria();
            }
        }

        ////////// TUTORIALS //////////

        public Boolean isFirstBoot()
        {
            // This value comes from Xamarin.Essentials version tracking, not from the settings
            // store.
            return VersionTracking.IsFirstLaunchEver;
        }

        public Boolean doesUserWantToSeeAnyTutorial ()
        {
            if (isInMemoria(DOES_USER_WANT_TO_SEE_TUTORIAL))
            {
                // The stored flag decides; with none the user wants tutorials.
                return (Boolean)JsonConvert.DeserializeObject(caricaOggettoMemoria(DOES_USER_WANT_TO_SEE_TUTORIAL));
            }

            return true;
        }

        public void deactivateAllTutorials()
        {
            // Stored as the JSON text "false", which doesUserWantToSeeAnyTutorial deserializes and
            // casts back to Boolean.
            salvaOggettoMemoria(DOES_USER_WANT_TO_SEE_TUTORIAL, false);
        }

        public Boolean hasUserSeenTutorialonPage(ContentPage tutorialPage)
        {
            Boolean hasSeen = false;
            // One flag per page type, e.g. "has_user_seen" + "HomePage"; with no stored flag the
            // page counts as not seen yet.
            String storageKey = HAS_USER_SEEN + tutorialPage.GetType().Name;
            if (isInMemoria(storageKey))
            {
                // Deserializing the stored "true" or "false" text yields a boxed Boolean for the
                // cast.
                hasSeen = (Boolean)JsonConvert.DeserializeObject(caricaOggettoMemoria(storageKey));
            }

            return hasSeen;
        }
    }
}
