/*
 * Edits the settings page of a new e-mail account. A picture set here survives later field saves,
 * and an empty name is refused. Name, city and phone are saved, and privacy is turned on. Terms
 * and legal notes open, and a problem report and a password reset reach the server. Stored values
 * are read back through Ambiente.Leggi rather than taken from the screen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Hangover.Model;
using Host;
using Xunit;
using static Hangover.PersistanceStorage.PersistanceStorage;

namespace Hangover.Tests
{
	public class J18_ImpostazioniTest
	{
		/// <summary>
		/// Taps a row, fills its one field and saves with the bar button. The name and city edits
		/// below are done by hand where an error or a picker gets in the way.
		/// </summary>
		static async Task Modifica(Telefono telefono, string riga, string campo, string valore)
		{
			await telefono.Tocca(riga);
			await telefono.Tocca(campo, valore);
			await telefono.Tocca("barra <Salva>");
		}

		[Fact]
		public async Task Modifiche_NomeVuoto_Privacy_Termini_Note_Segnalazione_Password()
		{
			// A new phone process has no Facebook session (the password row is only for e-mail accounts).
			Hangover.Facebook.Facebook.Instance.fb_token = null;
			var (email, uid) = await NuovoUtente.Crea("Femmina");
			using var telefono = await Ambiente.Accedi(email, NuovoUtente.Password);
			await telefono.Tocca("scheda Profilo");
			await telefono.Tocca("barra <Impostazioni");

			// A photo changed here stays when a field is saved afterwards.
			string foto = Path.GetTempFileName();
			File.WriteAllBytes(foto, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg=="));
			Environment.SetEnvironmentVariable("HANGOVER_PHOTO", foto);
			await telefono.Tocca("Immagine profilo");
			await telefono.Esegui("Galleria");
			// Cleared right after the pick, so no later gallery pick in this process finds a file.
			Environment.SetEnvironmentVariable("HANGOVER_PHOTO", null);
			string url = (await Ambiente.Leggi(telefono, uid)).url_immagine;
			Assert.False(string.IsNullOrEmpty(url));

			await Modifica(telefono, "Cellulare", "Cellulare", "3470001122");
			await Modifica(telefono, "Nome", "Nome", "");
			Assert.Contains("Inserisci il nome", telefono.Schermo());
			await telefono.Esegui("ok");
			// The server still holds "Prova", the name NuovoUtente.Crea wrote.
			Assert.Equal("Prova", (await Ambiente.Leggi(telefono, uid)).Nome);
			// The edit page stays open after the error, so the field is filled again and saved
			// without Modifica.
			await telefono.Tocca("Nome", "Carla");
			await telefono.Tocca("barra <Salva>");
			await telefono.Tocca("Città");
			// Typing "Piem" filters the regions before the match is tapped; the city uses the same
			// search.
			await telefono.Tocca("Regione", "Piem");
			await telefono.Tocca("Piemonte");
			await telefono.Tocca("Seleziona la città", "Tor");
			await telefono.Tocca("Torino");
			await telefono.Tocca("barra <Salva>");
			var utente = await Ambiente.Leggi(telefono, uid);
			// An unchanged url after three later saves shows that the photo survived them.
			Assert.Equal(("Carla", "Torino", "Piemonte", "3470001122", url), (utente.Nome, utente.Citta, utente.Regione, utente.Cellulare, utente.url_immagine));

			await telefono.Tocca("Modalità privacy");
			await telefono.Esegui("Attiva");
			Assert.True((await Ambiente.Leggi(telefono, uid)).Privacy);
			Assert.Matches(@"Modalità privacy\s+Sì", telefono.Schermo());

			await telefono.Tocca("Termini e condizioni");
			Assert.Contains("TERMINI E CONDIZIONI", telefono.Schermo());
			await telefono.Tocca("<Chiuso>");
			await telefono.Tocca("Note legali");
			Assert.Contains("PIVA", telefono.Schermo());
			await telefono.Esegui("1");

			await telefono.Tocca("Segnala un problema");
			await telefono.Tocca("Motivo", "Foto");
			await telefono.Tocca("testo", "La foto non si aggiorna");
			await telefono.Tocca("<Invia>");
			await telefono.Esegui("ok");
			var http = new HttpClient();
			Assert.Contains("La foto non si aggiorna", await http.GetStringAsync(URL + "Segnalazioni.json"));

			await telefono.Tocca("Password");
			// Tapping Password requests a reset for the account's e-mail, which the test server
			// records under _auth/reset.
			Assert.Contains(email, await http.GetStringAsync(URL + "_auth/reset.json"));

			await telefono.Esegui("b");
			// Back on the profile, the new first name shows with the surname Test.
			Assert.Contains("Carla Test", telefono.Schermo());
			Assert.Contains("] immagine " + url, telefono.Schermo());
			Assert.Empty(telefono.Errori);
		}
	}
}
