/*
 * Checks the profile of a new user who has one Lista ticket and one favourite venue. It covers the
 * counters, both carousel segments, the favourites counter opening the venue list, and the review
 * button listing events to review.
 */
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;
using static Hangover.PersistanceStorage.PersistanceStorage;

namespace Hangover.Tests
{
	public class J16_ProfiloTest
	{
		[Fact]
		public async Task Profilo_Contatori_CaroselloPreferitiEPopolari_Liste_EventiDaRecensire()
		{
			var (email, uid) = await NuovoUtente.Crea("Femmina", new { IDEvento = "evHalloween", IDLocale = "locTerrazzaTevere", Tipo = "Lista" });
			// The favourite is stored under LocaliPreferiti/uid/venueId; its stored value is not
			// checked.
			await Instance.caricaOggettoAsync("LocaliPreferiti/" + uid + "/locNotteRomana", "j16");
			using var telefono = await Ambiente.Accedi(email, NuovoUtente.Password);
			await telefono.Tocca("scheda Profilo");
			string schermo = telefono.Schermo();
			Assert.Contains("Prova Test", schermo);
			Assert.Matches(@"\] 0\s+Recensioni", schermo);
			// A new account has no level and zero progress.
			Assert.Matches(@"Nessun livello\s+0\s+avanzamento 0%\s+1", schermo);
			// The option number in front of the favourites counter varies, so it is captured here
			// and chosen later with Esegui.
			var preferiti = Regex.Match(schermo, @"\[(\d+)\] 1\s+Preferiti");
			Assert.True(preferiti.Success, schermo);
			Assert.Contains("Hip Hop Friday", schermo);
			Assert.DoesNotContain("Halloween sul Tevere", schermo);

			// Hot: events within 30 km, ended ones too.
			await telefono.Tocca("segmenti", "2");
			Assert.Contains("Halloween sul Tevere", telefono.Schermo());
			Assert.DoesNotContain("Jazz al Magazzino", telefono.Schermo());
			// Tapping the carousel opens the page of its current event.
			await telefono.Tocca("carosello");
			Assert.Contains("== cp_PaginaEvento", telefono.Schermo());
			await telefono.Esegui("b");

			await telefono.Esegui(preferiti.Groups[1].Value);
			Assert.Contains("== cp_ListaLocali", telefono.Schermo());
			Assert.Contains("Notte Romana Club", telefono.Schermo());
			await telefono.Esegui("b");

			// The Halloween Lista ticket makes that event appear among the events to review.
			await telefono.Tocca("<Scrivi una recensione>");
			schermo = telefono.Schermo();
			Assert.Contains("== cp_ListaEventi: Eventi da recensire", schermo);
			Assert.Contains("Halloween sul Tevere", schermo);
			Assert.Empty(telefono.Errori);
		}
	}
}
