/*
 * Seeds notifications for a new user and checks the Notizie tab. A liked-content item shows and
 * opens the other user. A new-event item with no event id shows the fallback text. Items written
 * after the tab is open appear only after refreshing; one opens the event page and the other the
 * venue page.
 */
using System.Threading.Tasks;
using Xunit;
using static Hangover.PersistanceStorage.PersistanceStorage;

namespace Hangover.Tests
{
	public class J15_NotizieTest
	{
		[Fact]
		public async Task Notizie_ToccoApreUtenteEventoLocale_TiraPerAggiornare()
		{
			var (email, uid) = await NuovoUtente.Crea("Femmina");
			await Instance.caricaOggettoAsync("Notizie/" + uid + "/n1", new { Tipo = "ContenutoPiaciuto", IDUtente = "uidMarioRossi", data = 1793698200000 });
			// A new-event notification stored without its event shows the "not recognised" text.
			await Instance.caricaOggettoAsync("Notizie/" + uid + "/n0", new { Tipo = "NuovoEvento", IDLocale = "locNotteRomana", data = 1793600000000 });
			using var telefono = await Ambiente.Accedi(email, NuovoUtente.Password);
			await telefono.Tocca("scheda Notizie");
			Assert.Contains("<b>Mario Rossi</b>", telefono.Schermo());
			Assert.Contains("Notifica non riconosciuta.", telefono.Schermo());
			await telefono.Tocca("piace il tuo contenuto");
			Assert.Contains("== cp_ProfiloAltroUtente: Mario Rossi", telefono.Schermo());
			await telefono.Esegui("b");

			// News that arrive later show after pulling the list.
			await telefono.SulTelefono(() => Instance.caricaOggettoAsync("Notizie/" + uid + "/n2", new { Tipo = "NuovoEvento", IDEvento = "evCapodannoTerrazza", IDLocale = "locTerrazzaTevere", data = 1796900400000 }));
			await telefono.SulTelefono(() => Instance.caricaOggettoAsync("Notizie/" + uid + "/n3", new { Tipo = "QualificaPR", IDLocale = "locNotteRomana", data = 1797000000000 }));
			Assert.DoesNotContain("ha appena creato l'evento", telefono.Schermo());
			// "r" pulls the list to refresh it.
			await telefono.Esegui("r");
			await telefono.Tocca("ha appena creato l'evento");
			Assert.Contains("== cp_PaginaEvento: Capodanno in Terrazza", telefono.Schermo());
			await telefono.Esegui("b");
			// The QualificaPR item carries only a venue id and opens that venue's page.
			await telefono.Tocca("ora collabori con");
			Assert.Contains("== cp_PaginaLocale: Notte Romana Club", telefono.Schermo());
			Assert.Empty(telefono.Errori);
		}
	}
}
