/*
 * Signs in to Firebase anonymously, stores the returned session and its token in
 * PersistanceStorage, clears Memoria and makes a new empty Utente the app's current user, which it
 * returns. Any exception along the way is shown to the user as an error and the method returns
 * null instead.
 */
using System;

using Hangover.Sistema;
using Hangover.PersistanceStorage;
using Hangover.Model;
using System.Threading.Tasks;
using Firebase.Auth;
using Xamarin.Essentials;

namespace Hangover.Login
{
    public static class AnonymousLogin
    {
        public static async Task<Utente> loginAnonimo()
        {
            //Operazione di login
            try
            {
                var providerAuth = new FirebaseAuthProvider(new FirebaseConfig(PersistanceStorage.PersistanceStorage.APIKEY));
                var authLink = await providerAuth.SignInAnonymouslyAsync();

                //Settaggio dati
                PersistanceStorage.PersistanceStorage.Instance.sessione = authLink;
                // The token is wrapped in an already completed task, so code that awaits
                // FirebaseToken gets this session's token at once.
                PersistanceStorage.PersistanceStorage.FirebaseToken = Task.FromResult(PersistanceStorage.PersistanceStorage.Instance.sessione.FirebaseToken);

                //Ripulitura memoria
                Memoria.Instance.pulisciMemoria();

                //Settaggio utente corrente
                App.setCorrente(restituisciUtenteAnonimo());

                return App.getCorrente();
            }
            catch (Exception ex)
            {
                await App.mostraErrore(AppResources.lbl_error_description + ex.Message);
            }

            return null;

        }

        private static Utente restituisciUtenteAnonimo()
        {
            return new Utente();
        }

    }
}
