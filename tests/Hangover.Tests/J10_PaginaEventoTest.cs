using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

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
			Assert.Contains("http://maps.google.com/maps?q=41.8716,12.482(Notte Romana Club)&z=15", telefono.UriAperti);

			await telefono.Tocca("segmenti", "3");
			schermo = telefono.Schermo();
			Assert.Contains("Nessuna recensione", schermo);
			Assert.DoesNotContain("Ingresso solo maggiorenni.", schermo);

			string visite = await new HttpClient().GetStringAsync(PersistanceStorage.PersistanceStorage.URL + "VisiteEventi/evTechnoNatale.json");
			Assert.Contains("uidMarioRossi", visite);
			Assert.Empty(telefono.Errori);
		}
	}
}
