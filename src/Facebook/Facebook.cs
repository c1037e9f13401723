using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Firebase.Auth;
using Hangover.Abstract;
using Hangover.Model;
using Newtonsoft.Json.Linq;
using Plugin.FacebookClient;
using static Hangover.PersistanceStorage.PersistanceStorage;

namespace Hangover.Facebook
{
    /// <summary>
    /// The Facebook access token with the account it belongs to.
    /// </summary>
    public class FBToken : Token
    {
        public string userID { get; set; }
        public string email { get; set; }
    }

    /// <summary>
    /// Sign-in through Facebook: the Facebook token opens the Firebase session of the same account.
    /// </summary>
    public class Facebook
    {
        private static readonly Facebook instance = new Facebook();
        public static Facebook Instance { get { return instance; } }

        public static bool isServiceActive = true;

        /// <summary>
        /// The token exists only after the profile data was granted.
        /// </summary>
        public static bool requestedDataGranted => instance.fb_token != null;

        public string[] REQUESTFIELDS = new string[] { "id", "first_name", "last_name", "email", "gender", "picture" };
        public string[] PERMISSIONS = new string[] { "public_profile", "email" };

        public FBToken fb_token { get; set; }

        public class loginWrapper : persistanceStorageWrapper
        {
            public Utente user;
        }

        public class signInWrapper : persistanceStorageWrapper
        {
        }

        public class immageWrapper : persistanceStorageWrapper
        {
            public string userImmage;
        }

        /// <summary>
        /// Profile fields as Facebook names them.
        /// </summary>
        public class facebookWrapper : abstract_ServiceWrapper
        {
            private Dictionary<string, object> dati;

            public facebookWrapper(Dictionary<string, object> dati)
            {
                this.dati = dati;
            }

            private string leggi(string campo)
            {
                return dati.ContainsKey(campo) ? dati[campo]?.ToString() : null;
            }

            public override string getNome() => leggi("first_name");
            public override string getCognome() => leggi("last_name");
            public override string getSesso() => leggi("gender") == "female" ? "Femmina" : "Maschio";
            public override string getEmail() => leggi("email");

            /// <summary>
            /// Facebook gives the picture as {"data": {"url": ...}}; a plain URL is taken as it is.
            /// </summary>
            public override string getImmagineProfilo()
            {
                if (dati.ContainsKey("picture") && dati["picture"] is JObject picture)
                    return (string)picture.SelectToken("data.url");
                return leggi("picture");
            }
        }

        /// <summary>
        /// Opens the Firebase session of the Facebook account and gives its user, if one is
        /// registered; a code other than 200 with no error means the account has no user yet.
        /// </summary>
        public async Task<loginWrapper> login(string token)
        {
            try
            {
                await apriSessioneAsync(token);
                utenteWrapper risposta = await PersistanceStorage.PersistanceStorage.Instance.identificaUtenteAsync(PersistanceStorage.PersistanceStorage.Instance.sessione.User.LocalId);
                if (!risposta.isSuccessFull())
                    return new loginWrapper() { code = risposta.code, message = risposta.message };
                if (risposta.user == null)
                    return new loginWrapper() { code = "404", message = AppResources.error_user_not_found };
                return new loginWrapper() { code = "200", message = "ok", user = risposta.user };
            }
            catch (Exception ex)
            {
                return new loginWrapper() { code = "500", message = AppResources.lbl_error_description + ex.Message };
            }
        }

        /// <summary>
        /// Creates (or reopens) the account of the Facebook token and leaves its session set.
        /// </summary>
        public async Task<signInWrapper> signUp(string token)
        {
            try
            {
                await apriSessioneAsync(token);
                return new signInWrapper() { code = "200", message = "ok" };
            }
            catch (Exception ex)
            {
                return new signInWrapper() { code = "500", message = AppResources.lbl_error_description + ex.Message };
            }
        }

        private async Task apriSessioneAsync(string token)
        {
            FirebaseAuthLink sessione = await new FirebaseAuthProvider(new FirebaseConfig(PersistanceStorage.PersistanceStorage.APIKEY))
                .SignInWithOAuthAsync(FirebaseAuthType.Facebook, token);
            PersistanceStorage.PersistanceStorage.Instance.sessione = sessione;
            PersistanceStorage.PersistanceStorage.FirebaseToken = Task.FromResult(sessione.FirebaseToken);
        }

        public bool isFacebookSessionActive()
        {
            return fb_token != null && !fb_token.isExpired();
        }

        public async Task<immageWrapper> ottieniFotoProfiloUtenteAsync()
        {
            if (!isFacebookSessionActive())
                return new immageWrapper() { code = "500", message = "Nessuna sessione Facebook attiva." };
            try
            {
                FacebookResponse<string> risposta = await CrossFacebookClient.Current.RequestUserDataAsync(new string[] { "picture" }, PERMISSIONS, FacebookPermissionType.Read);
                if (risposta.Status != FacebookActionStatus.Completed)
                    return new immageWrapper() { code = "500", message = AppResources.lbl_error_description + risposta.Status };
                string immagine = new facebookWrapper(JObject.Parse(risposta.Data).ToObject<Dictionary<string, object>>()).getImmagineProfilo();
                if (immagine == null)
                    return new immageWrapper() { code = "404", message = AppResources.lbl_no_data };
                return new immageWrapper() { code = "200", message = "ok", userImmage = immagine };
            }
            catch (Exception ex)
            {
                return new immageWrapper() { code = "500", message = AppResources.lbl_error_description + ex.Message };
            }
        }

        public void eseguiLogout()
        {
            CrossFacebookClient.Current.Logout();
            fb_token = null;
        }

        /// <summary>
        /// Opens a Facebook page given by its address or by its name.
        /// </summary>
        public void apriUrlFacebook(string pagina)
        {
            Sistema.Sistema.Instance.apriBrowserInternet(pagina.Contains("facebook.com") ? pagina : "https://www.facebook.com/" + pagina);
        }
    }
}
