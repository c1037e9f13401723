// Stands in for the Firebase.Auth client (FirebaseAuthentication.net): sign-up and sign-in go to the
// /auth/ endpoints of the stand-in server (stubs/Server) at FirebaseConfig.Server, whose failures
// come back as AuthErrorReason.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Firebase.Auth
{
    public class FirebaseConfig
    {
        /// <summary>
        /// Stub-only setting: base URL of the stand-in server (HANGOVER_SERVER, default this machine).
        /// Firebase.Storage uses it too.
        /// </summary>
        public static string Server = Environment.GetEnvironmentVariable("HANGOVER_SERVER") ?? "http://127.0.0.1:5080/";

        /// <summary>
        /// The stand-in server needs no API key.
        /// </summary>
        public FirebaseConfig(string apiKey)
        {
        }
    }

    public enum FirebaseAuthType
    {
        /// <summary>
        /// This stub lists only Facebook, whereas the library's FirebaseAuthType also has other
        /// providers such as Google and Twitter.
        /// </summary>
        Facebook
    }

    public enum AuthErrorReason
    {
        Undefined,
        InvalidEmailAddress,
        UnknownEmailAddress,
        UserDisabled,
        MissingEmail,
        MissingPassword,
        WrongPassword,
        EmailExists,
        WeakPassword,
        InvalidAccessToken
    }

    public class FirebaseAuthException : Exception
    {
        public FirebaseAuthException(AuthErrorReason reason) : base("Autenticazione non riuscita: " + reason)
        {
            Reason = reason;
        }

        public AuthErrorReason Reason { get; }
    }

    public class User
    {
        public string LocalId { get; set; }
    }

    public class FirebaseAuth
    {
        public string FirebaseToken { get; set; }
        public User User { get; set; }
    }

    public class FirebaseAuthLink : FirebaseAuth
    {
    }

    public class FirebaseAuthProvider
    {
        private static readonly HttpClient http = new HttpClient();

        /// <summary>
        /// The config is ignored in this stub; the library's provider keeps it and sends its API
        /// key with every request.
        /// </summary>
        public FirebaseAuthProvider(FirebaseConfig config)
        {
        }

        public Task<FirebaseAuthLink> SignInWithEmailAndPasswordAsync(string email, string password)
        {
            return accedi("signIn", new { email, password });
        }

        public Task<FirebaseAuthLink> CreateUserWithEmailAndPasswordAsync(string email, string password)
        {
            return accedi("signUp", new { email, password });
        }

        public Task<FirebaseAuthLink> SignInAnonymouslyAsync()
        {
            return accedi("anonymous", new { });
        }

        public Task<FirebaseAuthLink> SignInWithOAuthAsync(FirebaseAuthType authType, string oauthAccessToken)
        {
            return accedi("oauth", new { provider = authType.ToString(), token = oauthAccessToken });
        }

        public Task SendPasswordResetEmailAsync(string email)
        {
            return invia("reset", new { email });
        }

        private static async Task<FirebaseAuthLink> accedi(string azione, object dati)
        {
            JObject risposta = await invia(azione, dati);
            return new FirebaseAuthLink()
            {
                FirebaseToken = (string)risposta["idToken"],
                User = new User() { LocalId = (string)risposta["localId"] }
            };
        }

        private static async Task<JObject> invia(string azione, object dati)
        {
            var contenuto = new StringContent(JsonConvert.SerializeObject(dati), Encoding.UTF8, "application/json");
            HttpResponseMessage risposta = await http.PostAsync(FirebaseConfig.Server + "auth/" + azione, contenuto);
            // A reply that is not JSON throws a JsonReaderException here, while the library wraps
            // any failed call in FirebaseAuthException.
            JObject json = JObject.Parse(await risposta.Content.ReadAsStringAsync());
            if (!risposta.IsSuccessStatusCode)
            {
                Enum.TryParse((string)json["error"], out AuthErrorReason motivo);
                throw new FirebaseAuthException(motivo);
            }
            return json;
        }
    }
}
