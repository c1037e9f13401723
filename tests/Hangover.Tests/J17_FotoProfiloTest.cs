/*
 * Tests setting the profile picture, with the Facebook profile supplied through HANGOVER_FACEBOOK
 * and the picked file through HANGOVER_PHOTO. The first test signs in a new Facebook account and
 * writes its profile. It then checks that a cancelled gallery pick changes nothing, that choosing
 * Facebook stores the Facebook picture URL, that a gallery file is uploaded byte for byte, and
 * that the picture shows at the next login. The second test uses a profile without a picture: null
 * sheet answers are ignored, and choosing Facebook shows an error while the page stays usable.
 * Both tests clear the variables and log out in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Host;
using Newtonsoft.Json;
using Xunit;
using static Hangover.PersistanceStorage.PersistanceStorage;

namespace Hangover.Tests
{
	public class J17_FotoProfiloTest
	{
		/// <summary>
		/// Returns the picture URL of the stored user record, so each check reads the server and
		/// not the screen.
		/// </summary>
		static async Task<string> Immagine(Telefono telefono, string uid) => (await Ambiente.Leggi(telefono, uid)).url_immagine;

		/// <summary>
		/// Starts a phone and signs in with the Facebook button, so no e-mail or password is
		/// entered.
		/// </summary>
		static async Task<Telefono> AccediConFacebook()
		{
			var telefono = await Ambiente.Avvia();
			await telefono.Tocca("<Facebook>");
			return telefono;
		}

		[Fact]
		public async Task Annullata_Facebook_Galleria_MostrataAlProssimoAccesso()
		{
			// A small image is written to a temp file; after upload it is compared byte for byte
			// with the download.
			byte[] png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==");
			string foto = Path.GetTempFileName();
			File.WriteAllBytes(foto, png);
			// A fresh id per run makes the Facebook account and its e-mail new each time.
			string id = Guid.NewGuid().ToString("N"), urlFacebook = "https://graph.example/" + id + ".jpg";
			Environment.SetEnvironmentVariable("HANGOVER_FACEBOOK", "{\"id\":\"" + id + "\",\"first_name\":\"Lia\",\"last_name\":\"Foto\",\"email\":\"lia." + id + "@example.com\",\"gender\":\"female\",\"picture\":{\"data\":{\"url\":\"" + urlFacebook + "\"}}}");
			try
			{
				// A Facebook account with its user, without going through the sign-up wizard.
				string uid;
				using (var nuovo = await AccediConFacebook())
					uid = nuovo.SulTelefono(() => Instance.sessione.User.LocalId);
				await Instance.updateUtenteAsync(JsonConvert.SerializeObject(new Dictionary<string, object> { { uid, new { Nome = "Lia", Cognome = "Foto", Sesso = "Femmina" } } }));

				using (var telefono = await AccediConFacebook())
				{
					await telefono.Tocca("scheda Profilo");
					// Cancelled: no file picked, nothing changes.
					Environment.SetEnvironmentVariable("HANGOVER_PHOTO", null);
					await telefono.Tocca("] immagine");
					await telefono.Esegui("Galleria");
					// A new account may have a null or empty URL, and both count as no picture.
					Assert.True(string.IsNullOrEmpty(await Immagine(telefono, uid)));

					await telefono.Tocca("] immagine");
					await telefono.Esegui("Facebook");
					Assert.Equal(urlFacebook, await Immagine(telefono, uid));
					Assert.Contains("] immagine " + urlFacebook, telefono.Schermo());

					Environment.SetEnvironmentVariable("HANGOVER_PHOTO", foto);
					await telefono.Tocca("] immagine");
					await telefono.Esegui("Galleria");
					string url = await Immagine(telefono, uid);
					// Downloads the stored URL and compares it with the original bytes.
					Assert.Equal(png, await new HttpClient().GetByteArrayAsync(url));
					Assert.Contains("] immagine " + url, telefono.Schermo());
					Assert.Empty(telefono.Errori);
				}

				// A third sign-in on a new phone still shows the stored picture.
				using (var telefono = await AccediConFacebook())
				{
					await telefono.Tocca("scheda Profilo");
					Assert.Contains("] immagine " + await Immagine(telefono, uid), telefono.Schermo());
				}
			}
			finally
			{
				// This runs even when an assertion fails. Logout clears the shared Facebook
				// singleton, so other tests do not start with this session.
				Environment.SetEnvironmentVariable("HANGOVER_PHOTO", null);
				Environment.SetEnvironmentVariable("HANGOVER_FACEBOOK", null);
				Hangover.Facebook.Facebook.Instance.eseguiLogout();
			}
		}

		[Fact]
		public async Task SceltaChiusaToccandoFuori_FacebookSenzaFoto_ErroreEPaginaUtilizzabile()
		{
			// This profile has no picture field, so choosing Facebook has no image to use.
			Environment.SetEnvironmentVariable("HANGOVER_FACEBOOK", "{\"id\":\"1020304050\",\"first_name\":\"Paolo\",\"last_name\":\"Esposito\",\"email\":\"paolo.esposito@example.com\",\"gender\":\"male\"}");
			try
			{
				using var telefono = await AccediConFacebook();
				await telefono.Tocca("scheda Profilo");
				// A sheet closed by tapping outside answers null.
				var profilo = telefono.SulTelefono(() => (Pagine.cp_ProfiloUtente)((Xamarin.Forms.NavigationPage)App.menu.CurrentPage).CurrentPage);
				// Calls the profile page's handler directly with null, then does the same on the
				// settings page. Neither call may leave an error or a stuck page.
				await telefono.SulTelefono(() => profilo.gestisciCambiamentoImmagineProfilo(null));
				await telefono.Tocca("barra <Impostazioni");
				var impostazioni = telefono.SulTelefono(() => (Pagine.cp_Impostazioni)((Xamarin.Forms.NavigationPage)App.menu.CurrentPage).CurrentPage);
				await telefono.SulTelefono(() => impostazioni.gestisciCambiamentoImmagineProfilo(null));
				await telefono.Tocca("Immagine profilo");
				await telefono.Esegui("Facebook");
				Assert.Contains("Nessun dato disponibile", telefono.Schermo());
				await telefono.Esegui("ok");
				// After the error is dismissed, the app is back at the tab menu with no loading
				// indicator left over.
				Assert.StartsWith("== TabbedMenu", telefono.Schermo());
				Assert.DoesNotContain("p_Loading_indicator", telefono.Schermo());
				Assert.Empty(telefono.Errori);
			}
			finally
			{
				Environment.SetEnvironmentVariable("HANGOVER_FACEBOOK", null);
				Hangover.Facebook.Facebook.Instance.eseguiLogout();
			}
		}
	}
}
