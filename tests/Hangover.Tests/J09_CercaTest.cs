/*
 * Drives the Cerca tab as a signed-in user: a text search, switching segment to show the other
 * list, the filter popup, and a report for an event that is not found. The report is then read
 * back from the server's Segnalazioni.json.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

namespace Hangover.Tests
{
	public class J09_CercaTest
	{
		[Fact]
		public async Task Ricerca_Segmenti_Filtri_SegnalazioneSalvata()
		{
			using var telefono = await Ambiente.Accedi();
			await telefono.Tocca("scheda Cerca");
			await telefono.Tocca("Cerca un evento", "terrazza");
			string schermo = telefono.Schermo();
			Assert.Contains("Capodanno in Terrazza", schermo);
			Assert.DoesNotContain("Halloween sul Tevere", schermo);
			await telefono.Tocca("segmenti", "2");
			schermo = telefono.Schermo();
			Assert.Contains("Halloween sul Tevere", schermo);
			Assert.DoesNotContain("Capodanno in Terrazza", schermo);

			// Techno up to 40 euro on any day; free events always pass.
			await telefono.Tocca("segmenti", "1");
			// The letter "o" appears in the names of Techno di Natale, Rock in Villa and Capodanno
			// in Terrazza, so the text lets all three through and the filters alone decide which
			// of them stay.
			await telefono.Tocca("Cerca un evento", "o");
			await telefono.Tocca("<U+F0B0>");
			await telefono.Tocca("interruttore", "no");
			await telefono.Tocca("scelta", "Techno");
			await telefono.Tocca("cursore", "40");
			await telefono.Tocca("<Applica>");
			schermo = telefono.Schermo();
			Assert.Contains("Techno di Natale", schermo);
			Assert.Contains("Rock in Villa", schermo);
			Assert.DoesNotContain("Capodanno in Terrazza", schermo);

			await telefono.Tocca("Cerca un evento", "Festa della Luna J09");
			await telefono.Tocca("<Segnalalo>");
			await telefono.Tocca("Motivo", "Manca la Festa della Luna J09");
			await telefono.Tocca("<Invia>");
			await telefono.Esegui("1");
			Assert.DoesNotContain("p_Segnalazione", telefono.Schermo());
			// The report is checked where it is stored, with a direct HTTP read of the whole
			// Segnalazioni node at the same base URL the app writes to.
			string segnalazioni = await new HttpClient().GetStringAsync(PersistanceStorage.PersistanceStorage.URL + "Segnalazioni.json");
			Assert.Contains("Manca la Festa della Luna J09", segnalazioni);
		}
	}
}
