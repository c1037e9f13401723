/*
 * Opens the venue page from an event's organiser row as the default seeded user. It checks the
 * address, the events carousel, the favourite toggle as stored for that user on the server, and
 * the URI each option row opens.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

namespace Hangover.Tests
{
	// J20: the venue page from the event's venue card: events carousel, favourite off / on stored,
	// option rows opening their URIs.
	public class J20_PaginaLocaleTest
	{
		/// <summary>
		/// Reads uidMarioRossi's favourites node straight from the server.
		/// </summary>
		static Task<string> Preferiti() =>
			new HttpClient().GetStringAsync(PersistanceStorage.PersistanceStorage.URL + "LocaliPreferiti/uidMarioRossi.json");

		[Fact]
		public async Task J20_DallaSchedaLocale_PreferitoEUri()
		{
			using var telefono = await Ambiente.Accedi();
			await telefono.Tocca("Techno di Natale");
			await telefono.Tocca("Organizzatore: Notte Romana Club");
			string schermo = telefono.Schermo();
			Assert.Contains("== cp_PaginaLocale: Notte Romana Club", schermo);
			Assert.Contains("Via Ostiense 120", schermo);
			// The carousel holds both of the venue's events, with Techno di Natale before Hip Hop
			// Friday.
			Assert.Matches(@"carosello 1/2\s*\n(.*\n)*.*Techno di Natale(.*\n)*.*Hip Hop Friday", schermo);

			// Mario's favourite: off, then on again.
			await telefono.Tocca("barra <favourite.png>");
			Assert.Contains("barra <not_favourite.png>", telefono.Schermo());
			Assert.DoesNotContain("locNotteRomana", await Preferiti());
			await telefono.Tocca("barra <not_favourite.png>");
			Assert.Contains("barra <favourite.png>", telefono.Schermo());
			Assert.Contains("locNotteRomana", await Preferiti());

			// Each tap appends its URI to UriAperti, so the expected array follows the order of
			// the rows.
			foreach (string riga in new[] { "Posizione", "Telefono", "Email", "Sito Web", "Pagina Facebook" })
				await telefono.Tocca(riga);
			Assert.Equal(new[] { "http://maps.google.com/maps?q=41.8716,12.482(Notte Romana Club)&z=15", "tel:0655501234",
				"mailto:info@notteromana.example.com", "https://notteromana.example.com/", "https://www.facebook.com/notteromana.example" }, telefono.UriAperti);
			Assert.Empty(telefono.Errori);
		}
	}
}
