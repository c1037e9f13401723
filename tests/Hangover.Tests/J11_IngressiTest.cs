/*
 * Defines NuovoUtente, which creates an account on the server with a random e-mail, a profile of
 * the given sex and optional tickets. Both booking tests use it. One books list, free presale and
 * a bookable special on seeded events, then checks the ticket tab, the badge and the ticket types
 * stored for the user. The other builds an event whose only entries are two specials with existing
 * bookings, then checks seats left, a refused sold-out row and the sold-out event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xunit;
using static Hangover.PersistanceStorage.PersistanceStorage;

namespace Hangover.Tests
{
	// An account of the tests' own (profile and tickets written on the server), so that what a test
	// books or writes touches no seeded user.
	static class NuovoUtente
	{
		public const string Password = "password1";

		/// <summary>
		/// Starts the server first, because the auth and storage calls need it. A Guid in the
		/// e-mail keeps repeated runs from colliding. Each ticket object is uploaded under
		/// Biglietto/uid/ with its own new Guid key. The method returns both values: tests sign in
		/// with the e-mail and build ids and expected texts from the uid.
		/// </summary>
		public static async Task<(string email, string uid)> Crea(string sesso, params object[] biglietti)
		{
			await Ambiente.AvviaServer();
			string email = "prova." + Guid.NewGuid().ToString("N") + "@example.com";
			string uid = (await Instance.creaCredenzialiUtenteAsync(email, Password)).userID;
			// The profile goes in as a JSON map from the uid returned by the auth call to its
			// fields.
			await Instance.updateUtenteAsync(JsonConvert.SerializeObject(new Dictionary<string, object> { { uid, new { Nome = "Prova", Cognome = "Test", Sesso = sesso } } }));
			foreach (object biglietto in biglietti)
				await Instance.caricaOggettoAsync("Biglietto/" + uid + "/" + Guid.NewGuid().ToString("N"), biglietto);
			return (email, uid);
		}
	}

	public class J11_IngressiTest
	{
		[Fact]
		public async Task ListaPrevenditaGratuitaESpeciale_BigliettiSalvatiBadgeEScheda()
		{
			var (email, uid) = await NuovoUtente.Crea("Femmina");
			using var telefono = await Ambiente.Accedi(email, NuovoUtente.Password);
			await telefono.Tocca("Hip Hop Friday");
			await telefono.Tocca("<Prenota>");
			await telefono.Tocca("Lista Hangover");
			Assert.Contains("Fatto! Trovi il biglietto", telefono.Schermo());
			await telefono.Esegui("ok");
			Assert.Contains("scheda Biglietti (1)", telefono.Schermo());

			await telefono.Tocca("<Prenota>");
			Assert.Contains("Gratis", telefono.Schermo());
			await telefono.Tocca("Prevendita");
			await telefono.Esegui("ok");
			await telefono.Esegui("b");
			await telefono.Tocca("Techno di Natale");
			await telefono.Tocca("<Prenota>");
			await telefono.Tocca("Tavolo VIP");
			await telefono.Esegui("Prenota");
			await telefono.Esegui("ok");

			await telefono.Tocca("scheda Biglietti");
			string schermo = telefono.Schermo();
			Assert.Contains("Lista Hangover", schermo);
			// A presale's code is event id, user id and type joined by spaces, which is why the
			// test needs the new uid.
			Assert.Contains("\"evHipHopRoma " + uid + " Prevendita\"", schermo);
			Assert.Contains("Biglietto speciale prenotato", schermo);
			// SulTelefono runs the fetch on the phone side for the app's current user. The types
			// are then sorted alphabetically to match the expected array.
			var salvati = (await telefono.SulTelefono(() => Instance.getBigliettiAsync(App.getCorrente()))).data.Values;
			Assert.Equal(new[] { "Lista", "Prevendita", "SpecialePrenotato" }, salvati.Select(b => b.Tipo).OrderBy(t => t));
			Assert.Empty(telefono.Errori);
		}

		// numero of a special ticket holds the seats left (bookings already counted): the rows show
		// it, a sold-out one refuses, and an event whose only entries are all taken is sold out.
		[Fact]
		public async Task BigliettiSpeciali_PostiRimastiEsauritoESoldOut()
		{
			// The bookings belong to a second account, so the user who signs in later has none of
			// their own. Ids derived from that account's uid keep the event and venue unique per
			// run.
			var (_, altro) = await NuovoUtente.Crea("Maschio");
			string evento = "evProva" + altro, locale = "locProva" + altro;
			using (var http = new HttpClient { BaseAddress = new Uri(URL) })
			{
				// The lambda edits the copied event node: Speciale as the type and zero presales
				// leave the two specials as the event's only entries.
				await Ambiente.CopiaEvento(http, "locMagazzino21", "evJazzMagazzino", locale, evento, "Serata di prova", 37.5, 15.09, nodoEvento =>
				{
					nodoEvento["Tipo"] = "Speciale";
					nodoEvento["NumeroPrevendite"] = 0;
				});
				// Each special gets one booking in the loop below. Traced against the assertions,
				// spLibero shows 2 − 1 = 1 rimasti and spPieno shows 1 − 1 = 0, which is Esaurito.
				await http.PutAsJsonAsync("Speciale/" + evento + ".json", new
				{
					spPieno = new { contenuto = "Tavolo pieno", numero = 1, prezzo = 50, prenotabile = true },
					spLibero = new { contenuto = "Tavolo libero", numero = 2, prezzo = 50, prenotabile = true },
				});
				// POST adds each SpecialePrenotato ticket under a key the server generates, one
				// per special.
				foreach (string speciale in new[] { "spPieno", "spLibero" })
					await http.PostAsJsonAsync("Biglietto/" + altro + ".json", new { IDEvento = evento, IDLocale = locale, Tipo = "SpecialePrenotato", IDBigliettoSpeciale = speciale });
			}
			var (email, _) = await NuovoUtente.Crea("Maschio");
			using var telefono = await Ambiente.Accedi(email, NuovoUtente.Password, "37.5,15.09");
			await telefono.Tocca("Serata di prova");
			await telefono.Tocca("<Prenota>");
			string schermo = telefono.Schermo();
			Assert.Matches(@"Tavolo libero\s+50 Euro\s+1 rimasti", schermo);
			Assert.Matches(@"Tavolo pieno\s+50 Euro\s+Esaurito", schermo);

			await telefono.Tocca("Tavolo pieno");
			Assert.Contains("Non ci sono più posti disponibili", telefono.Schermo());
			await telefono.Esegui("ok");
			// Booking the last spLibero seat leaves both specials at zero, so the next Prenota
			// reports the whole event sold out.
			await telefono.Tocca("Tavolo libero");
			await telefono.Esegui("Prenota");
			await telefono.Esegui("ok");
			await telefono.Tocca("<Prenota>");
			Assert.Contains("Tutto esaurito", telefono.Schermo());
		}
	}
}
