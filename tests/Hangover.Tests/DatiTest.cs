using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Hangover.Model;
using Xunit;
using static Hangover.PersistanceStorage.PersistanceStorage;

namespace Hangover.Tests
{
	// The data layer against the stand-in server, through the app's own login and model.
	public class DatiTest
	{
		// J2: the e-mail login opens the menu for the seeded user, read back with his relations.
		[Fact]
		public async Task Login_UtenteSeminatoConBigliettiEPreferiti_EventiViciniNellaScheda()
		{
			using var telefono = await Ambiente.Accedi();
			Assert.Contains("== TabbedMenu", telefono.Schermo());
			Utente mario = telefono.SulTelefono(() => App.getCorrente());
			Assert.Equal("uidMarioRossi", mario.ID);
			Assert.Equal("Mario", mario.Nome);
			Assert.Contains("bigMarioTechno", mario.k_biglietti.Keys);
			Assert.Contains("locNotteRomana", mario.k_preferiti);

			string schermo = telefono.Schermo();
			Assert.Contains("Techno di Natale", schermo);
			Assert.DoesNotContain("Navigli", schermo);
		}

		[Fact]
		public async Task Regole_Raggio_ListeDiId_CampiNulli()
		{
			using var telefono = await Ambiente.Avvia();
			var roma = new Xamarin.Essentials.Location(41.9, 12.5);
			// A 20 km radius around Rome (41.9, 12.5) takes in the seeded Rome event and leaves
			// out the Milan one.
			var vicini = await telefono.SulTelefono(() => Instance.getEventiFromRaggioAsync(roma, 20));
			Assert.Contains("evTechnoNatale", vicini.getDizionarioEventi().Keys);
			Assert.DoesNotContain("evHouseNavigli", vicini.getDizionarioEventi().Keys);

			// The null, the repeated id and the unknown id all drop out, leaving a single event.
			var ripetuti = await telefono.SulTelefono(() => Instance.getEventiFromIdAsync(new List<string> { "evJazzMagazzino", null, "evJazzMagazzino", "inesistente" }));
			Assert.Equal(new[] { "evJazzMagazzino" }, ripetuti.getEventi().Select(e => e.ID));
			// An empty id list still counts as a success and gives no venues.
			var nessuno = await telefono.SulTelefono(() => Instance.getLocaliFromIDAsync(new List<string>()));
			Assert.True(nessuno.isSuccessFull());
			Assert.Empty(nessuno.getLocali());

			// A partial update writes Cellulare, while the null Nome leaves the stored name
			// unchanged, as the next asserts show.
			await telefono.SulTelefono(() => Instance.updateUtenteAsync("{\"uidGiuliaBianchi\": {\"Cellulare\": \"3330000000\", \"Nome\": null}}"));
			var giulia = await telefono.SulTelefono(() => Instance.getUtentiFromIdAsync(new List<string> { "uidGiuliaBianchi" }));
			Assert.Equal("Giulia", giulia.getUtenti()[0].Nome);
			Assert.Equal("3330000000", giulia.getUtenti()[0].Cellulare);
		}
	}
}
