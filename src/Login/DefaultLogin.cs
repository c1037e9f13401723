using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Net.Http;
using Firebase.Auth;
using Hangover.Model;
using Hangover.PersistanceStorage;
using Hangover.Sistema;

namespace Hangover.Login
{
	/// <summary>
	/// Static entry point for e-mail and password sign-in; returns the signed-in Utente, or null
	/// after showing an error to the user.
	/// </summary>
	public static class DefaultLogin
    {


		// Questa funzione è stata resa statica. Rende possibile il login da chiamare in modo statico.


		public static async Task<Utente> login(string email, string password)
		{
			// Stays null on every failure path, so callers must treat null as "not signed in".
			Utente da_ritornare = null;
			try
			{
				FirebaseAuthLink sessione = await new FirebaseAuthProvider(
					new FirebaseConfig(PersistanceStorage.PersistanceStorage.APIKEY))
					.SignInWithEmailAndPasswordAsync(email, password);

				// The session is stored before the user lookup, so it remains set even if
				// identificaUtente later returns null.
				PersistanceStorage.PersistanceStorage.Instance.sessione = sessione;
				PersistanceStorage.PersistanceStorage.FirebaseToken = 
					Task.FromResult<String>(PersistanceStorage.PersistanceStorage.Instance.sessione.FirebaseToken);

				// If identificaUtente returns null, it has already shown why.
				da_ritornare = await identificaUtente(PersistanceStorage.PersistanceStorage.Instance.sessione.User.LocalId);
				if (da_ritornare == null)
					return null;
				//Questa linea determina se per l'account che ho appena fatto l'accesso è la prima volta.
				Sistema.Memoria.Instance.isLoginNewAccount(da_ritornare.ID);
				// Credentials are saved only after the user has been identified and the
				// first-login check has run.
				Sistema.Memoria.Instance.setCredenziali(email, password);

			}
			catch (Exception ex)
			{
				// Any exception that is not a FirebaseAuthException shows its own message, and the
				// method returns what it had found.
				if (ex is FirebaseAuthException)
				{
					switch (((FirebaseAuthException)ex).Reason)
					{
						case AuthErrorReason.InvalidEmailAddress:
							await App.mostraErrore(AppResources.error_no_valid_email);
							break;
						case AuthErrorReason.UnknownEmailAddress:
							await App.mostraErrore(AppResources.error_no_account_to_credential);
							break;
						case AuthErrorReason.UserDisabled:
							await App.mostraErrore(AppResources.error_account_disabled);
							break;
						case AuthErrorReason.MissingEmail:
							await App.mostraErrore(AppResources.error_no_email);
							break;
						case AuthErrorReason.MissingPassword:
							await App.mostraErrore(AppResources.error_no_password);
							break;
						case AuthErrorReason.WrongPassword:
							await App.mostraErrore(AppResources.error_wrong_password);
							break;
						// Firebase reasons not listed above fall back to the generic error label.
						default:
							await App.mostraErrore(AppResources.lbl_error);
							break;
					}
				}
				else
				{
					await App.mostraErrore(AppResources.lbl_error_description + ex.Message);
				}
			}
			return da_ritornare;
		}
		/// <summary>
		/// Looks up the profile for the Firebase user id and returns it only when its runtime type
		/// is exactly Utente.
		/// </summary>
		private static async Task<Utente> identificaUtente(String ID)
		{
			PersistanceStorage.PersistanceStorage.utenteWrapper user_container =
				await PersistanceStorage.PersistanceStorage.Instance.identificaUtenteAsync(ID);
			// The wrapper's own message is shown as the error text.
			if (!user_container.isSuccessFull())
			{//Si è verificato un errore.
				await App.mostraErrore(user_container.message);
				return null;
			}
			Utente identificato = user_container.user;
			if (identificato == null)
			{
				await App.mostraAvviso(AppResources.error_user_not_found);
				return null;
			}
			// The match is on the exact type name, so any subclass of Utente is rejected as "user
			// not found".
			switch (identificato.GetType().Name)
			{
				case "Utente"://Eseguire il login semplice
					return identificato;
				default:
					await App.mostraAvviso(AppResources.error_user_not_found);
					return null;
			}
		}
	}
}
