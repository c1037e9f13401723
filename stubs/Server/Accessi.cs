// Stand-in for Firebase Authentication: the accounts live in the same tree under _auth
// (_auth/utenti/{uid} with a salted SHA-256 of the password, _auth/token/{token} -> uid,
// _auth/Facebook/{hash of the token} -> uid, _auth/reset/{id} the password-reset requests).
// Failures answer the reason names of the Firebase.Auth stand-in (AuthErrorReason).
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace Hangover.Backend
{
    public class Accessi
    {
        private readonly Albero albero;

        public Accessi(Albero albero)
        {
            this.albero = albero;
        }

        public JsonObject Registra(string email, string password)
        {
            string errore = ControllaEmail(email) ?? (string.IsNullOrEmpty(password) ? "MissingPassword" : password.Length < 6 ? "WeakPassword" : null)
                ?? (CercaEmail(email) != null ? "EmailExists" : null);
            if (errore != null)
                return Errore(errore);
            string uid = Casuale(28), sale = Casuale(16);
            albero.Scrivi("_auth/utenti/" + uid, new JsonObject { ["email"] = email, ["sale"] = sale, ["hash"] = Hash(sale + password) });
            return Sessione(uid);
        }

        public JsonObject Accedi(string email, string password)
        {
            string errore = ControllaEmail(email) ?? (string.IsNullOrEmpty(password) ? "MissingPassword" : null);
            if (errore != null)
                return Errore(errore);
            string uid = CercaEmail(email);
            if (uid == null)
                return Errore("UnknownEmailAddress");
            var account = albero.Leggi("_auth/utenti/" + uid);
            if ((string)account["hash"] != Hash((string)account["sale"] + password))
                return Errore("WrongPassword");
            return Sessione(uid);
        }

        public JsonObject Anonimo()
        {
            string uid = Casuale(28);
            albero.Scrivi("_auth/utenti/" + uid, new JsonObject { ["anonimo"] = true });
            return Sessione(uid);
        }

        /// <summary>
        /// Sign-in with a provider token (Facebook): an unknown token gets a new account, as Firebase does.
        /// </summary>
        public JsonObject AccediConToken(string provider, string token)
        {
            if (string.IsNullOrEmpty(token))
                return Errore("InvalidAccessToken");
            string indice = "_auth/" + provider + "/" + Hash(token);
            string uid = (string)albero.Leggi(indice);
            if (uid == null)
            {
                uid = Casuale(28);
                albero.Scrivi("_auth/utenti/" + uid, new JsonObject { ["provider"] = provider });
                albero.Scrivi(indice, uid);
            }
            return Sessione(uid);
        }

        /// <summary>
        /// No mail is sent. The request is only recorded under _auth/reset, whereas Firebase emails
        /// a reset link to the address.
        /// </summary>
        public JsonObject RecuperaPassword(string email)
        {
            string errore = ControllaEmail(email);
            string uid = errore == null ? CercaEmail(email) : null;
            if (errore == null && uid == null)
                errore = "UnknownEmailAddress";
            if (errore != null)
                return Errore(errore);
            albero.Aggiungi("_auth/reset", new JsonObject { ["email"] = email, ["uid"] = uid, ["data"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() });
            return new JsonObject { ["email"] = email };
        }

        private static string ControllaEmail(string email) => string.IsNullOrEmpty(email) ? "MissingEmail" : !email.Contains('@') ? "InvalidEmailAddress" : null;

        private string CercaEmail(string email)
        {
            foreach (var account in albero.Leggi("_auth/utenti") as JsonObject ?? new JsonObject())
                if (string.Equals((string)account.Value["email"], email, StringComparison.OrdinalIgnoreCase))
                    return account.Key;
            return null;
        }

        /// <summary>
        /// The idToken is a random 40-character string kept under _auth/token with no expiry, and
        /// no refresh token is returned. Firebase instead returns a short-lived signed ID token
        /// together with a refresh token and its lifetime.
        /// </summary>
        private JsonObject Sessione(string uid)
        {
            string token = Casuale(40);
            albero.Scrivi("_auth/token/" + token, uid);
            return new JsonObject { ["idToken"] = token, ["localId"] = uid };
        }

        private static JsonObject Errore(string motivo) => new JsonObject { ["error"] = motivo };

        private static string Hash(string testo) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(testo)));

        private static string Casuale(int lunghezza) => RandomNumberGenerator.GetString("0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz", lunghezza);
    }
}
