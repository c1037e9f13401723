using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Host;
using Xunit;

namespace Hangover.Tests
{
	// J22: the lists where the app opens them (venue page, own profile, another user's profile):
	// rows drawn with the Celle cells, segments and search, each row opening its page.
	public class J22_ListeTest
	{
		// Taps a profile counter: the number shown above its label.
		static Task Contatore(Telefono telefono, string etichetta) =>
			telefono.Esegui(Regex.Match(telefono.Schermo(), @"\[(\d+)\] <?\d+>?\s*\n\s*" + etichetta + @"\s*\n").Groups[1].Value);

		[Fact]
		public async Task J22_ListeDiEventiLocaliRecensioniUtenti_ApronoLeLoroPagine()
		{
			using var telefono = await Ambiente.Accedi("giulia.bianchi@example.com", "hangover2");

			// The venue's events: upcoming / finished, search, a row opens the event.
			await telefono.Tocca("Capodanno in Terrazza");
			await telefono.Tocca("Organizzatore: Terrazza sul Tevere");
			await telefono.Tocca("riga 1");
			string schermo = telefono.Schermo();
			Assert.Contains("== cp_ListaEventi: Eventi Terrazza sul Tevere", schermo);
			Assert.Contains("Capodanno in Terrazza", schermo);
			Assert.DoesNotContain("Halloween", schermo);
			await telefono.Tocca("segmenti", "2");
			Assert.DoesNotContain("Capodanno", telefono.Schermo());
			await telefono.Tocca("cerca", "natale");
			Assert.DoesNotContain("Halloween", telefono.Schermo());
			await telefono.Tocca("cerca", "hallo");
			await telefono.Tocca("Halloween sul Tevere");
			Assert.Contains("== cp_PaginaEvento: Halloween sul Tevere", telefono.Schermo());

			// Own profile: reviews and favourite venues.
			await telefono.Tocca("scheda Profilo");
			await Contatore(telefono, "Recensioni");
			Assert.Contains("== cp_ListaRecensioni", telefono.Schermo());
			await telefono.Tocca("Bella festa");
			Assert.Contains("== cp_PaginaEvento: Halloween sul Tevere", telefono.Schermo());
			await telefono.Esegui("b");
			await telefono.Esegui("b");
			await Contatore(telefono, "Preferiti");
			Assert.Contains("== cp_ListaLocali", telefono.Schermo());
			await telefono.Tocca("Magazzino 21");
			Assert.Contains("== cp_PaginaLocale: Magazzino 21", telefono.Schermo());

			// Another user's friends (Mario, from Giulia's news): a row opens that user's profile.
			await telefono.Tocca("scheda Notizie");
			await telefono.Tocca("piace il tuo contenuto");
			await Contatore(telefono, "Amici");
			Assert.Contains("== cp_ListaUtenti: Amici di Mario Rossi", telefono.Schermo());
			await telefono.Tocca("Paolo Esposito");
			Assert.Contains("== cp_ProfiloAltroUtente: Paolo Esposito", telefono.Schermo());
			Assert.Empty(telefono.Errori);
		}
	}
}
