/*
 * Opens an event page in two ways. First, from the seeded Eventi list: it checks the price, the
 * organiser card, the position and reviews segments, the maps URI that is opened and the visit
 * stored on the server. Second, on a copied event with a price node written by the test: it checks
 * that a signed-in woman sees her own tier's price and time left.
 */
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Xunit;
using static Hangover.PersistanceStorage.PersistanceStorage;

namespace Hangover.Tests
{
	// J10: an event tapped in the Eventi list: price, venue card, info / position / reviews, visit stored.
	public class J10_PaginaEventoTest
	{
		[Fact]
		public async Task J10_EventoDallaLista_InfoPosizioneRecensioni_VisitaRegistrata()
		{
			using var telefono = await Ambiente.Accedi();
			await telefono.Tocca("Techno di Natale");
			string schermo = telefono.Schermo();
			Assert.Contains("== cp_PaginaEvento: Techno di Natale", schermo);
			Assert.Contains("15 Euro", schermo);
			Assert.Contains("Organizzatore: Notte Romana Club(Roma)", schermo);
			Assert.Contains("Ingresso solo maggiorenni.", schermo);

			await telefono.Tocca("segmenti", "2");
			Assert.Contains("pin Techno di Natale", telefono.Schermo());
			await telefono.Tocca("<Portami qui>");
			// The maps link is built from the venue's coordinates and name; the phone records it
			// in UriAperti instead of opening it.
			Assert.Contains("http://maps.google.com/maps?q=41.8716,12.482(Notte Romana Club)&z=15", telefono.UriAperti);

			await telefono.Tocca("segmenti", "3");
			schermo = telefono.Schermo();
			Assert.Contains("Nessuna recensione", schermo);
			Assert.DoesNotContain("Ingresso solo maggiorenni.", schermo);

			// The visit is stored under the event id with the user that the argumentless Accedi
			// signs in, uidMarioRossi.
			string visite = await new HttpClient().GetStringAsync(PersistanceStorage.PersistanceStorage.URL + "VisiteEventi/evTechnoNatale.json");
			Assert.Contains("uidMarioRossi", visite);
			Assert.Empty(telefono.Errori);
		}

		// A woman's price tier ends later than the men's: the time left shown is that of her own window.
		[Fact]
		public async Task J10_PrezzoPerSesso_ValiditaDellaPropriaFinestra()
		{
			var (email, uid) = await NuovoUtente.Crea("Femmina");
			string evento = "evPrezzi" + uid, locale = "locPrezzi" + uid;
			// giorno is one day in milliseconds, 86400000. The women's first tier ends at adesso +
			// 10.5 days, the men's at adesso + 3 days.
			long adesso = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), giorno = 86400000;
			using (var http = new HttpClient { BaseAddress = new Uri(URL) })
			{
				// The seeded venue and event are copied under ids derived from the new uid, so the
				// price node below can be replaced without touching evTechnoNatale.
				await Ambiente.CopiaEvento(http, "locNotteRomana", "evTechnoNatale", locale, evento, "Serata dei prezzi", 38.1, 13.36);
				// prz1 is current now for both sexes, so the woman gets 12 Euro. The extra half
				// day keeps the whole-day count of her window at 10 even after the seconds the
				// test takes, which matches the "10 gio, " check.
				await http.PutAsJsonAsync("Prezzo/" + evento + ".json", new
				{
					prz1 = new { inizioValiditaMaschio = adesso - giorno, fineValiditaMaschio = adesso + 3 * giorno, inizioValiditaFemmina = adesso - giorno, fineValiditaFemmina = adesso + 10 * giorno + giorno / 2, prezzoMaschio = 15, prezzoFemmina = 12 },
					prz2 = new { inizioValiditaMaschio = adesso + 3 * giorno, fineValiditaMaschio = adesso + 20 * giorno, inizioValiditaFemmina = adesso + 10 * giorno + giorno / 2, fineValiditaFemmina = adesso + 20 * giorno, prezzoMaschio = 20, prezzoFemmina = 15 },
				});
			}
			// Signs in at the same coordinates given to the copy, so the new event appears to this
			// phone.
			using var telefono = await Ambiente.Accedi(email, NuovoUtente.Password, "38.1,13.36");
			await telefono.Tocca("Serata dei prezzi");
			string schermo = telefono.Schermo();
			Assert.Contains("12 Euro", schermo);
			Assert.Contains("10 gio, ", schermo);
		}
	}
}
