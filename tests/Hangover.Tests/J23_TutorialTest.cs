/*
 * These tests cover the first-run tutorial. PrimoAccesso starts the app as a first launch at a
 * given position, or none, and can seed local memory before logging in as Giulia. The first test
 * walks the tutorial without a position and then near Rome, follows a venue and checks it is saved
 * as a favourite, then deletes that favourite. The second shows that disabled or already-seen
 * tutorials go straight to the tabbed menu. The third counts how often a tutorial page shows its
 * tutorial across two appearances.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;
using static Hangover.PersistanceStorage.PersistanceStorage;

namespace Hangover.Tests
{
	public class J23_TutorialTest
	{
		/// <summary>
		/// The memoria action runs on the phone before the login taps, so whatever it stores is
		/// already in place when login decides whether to show the tutorial.
		/// </summary>
		static async Task<Host.Telefono> PrimoAccesso(string posizione, System.Action memoria = null)
		{
			var telefono = await Ambiente.Avvia(posizione, primoAvvio: true);
			if (memoria != null)
				telefono.SulTelefono(memoria);
			await telefono.Tocca("<Accedi>");
			await telefono.Tocca("Email", "giulia.bianchi@example.com");
			await telefono.Tocca("Password", "hangover2");
			await telefono.Tocca("<Login>");
			return telefono;
		}

		[Fact]
		public async Task PrimoAvvio_PagineDelTutorial_SeguireUnLocaleLoSalvaNeiPreferiti()
		{
			// Without a position the venues page is just empty, with no error.
			using (var senzaPosizione = await PrimoAccesso(null))
			{
				await senzaPosizione.Tocca("<Seleziona>");
				await senzaPosizione.Tocca("<Ho capito>");
				string vuoto = senzaPosizione.Schermo();
				Assert.Contains("Nessun dato disponibile", vuoto);
				Assert.DoesNotContain("!! avviso", vuoto);
			}

			using var telefono = await PrimoAccesso("41.9,12.5");
			Assert.Contains("== cp_Tutorial ==", telefono.Schermo());
			// Back on the first page changes nothing.
			telefono.SulTelefono(() => ((Pagine.cp_Tutorial)App.mainPage.Navigation.ModalStack.Last()).decrementaPagina());
			await telefono.Tocca("<Avanti>");
			Assert.Contains("tutorial_slider", telefono.Schermo());

			// "Ho capito" jumps to the last page: the venues near Rome, none of them Giulia's.
			await telefono.Tocca("<Ho capito>");
			string schermo = telefono.Schermo();
			Assert.Contains("Notte Romana Club", schermo);
			Assert.DoesNotContain("Navigli Lounge", schermo);
			// The lookahead rejects lines containing another "elemento", so group 1 is the marker
			// nearest above the venue. For example, "elemento 2", a name line, then "Villa dei
			// Castelli" gives "2".
			string elemento = Regex.Match(schermo, @"elemento (\d+)\n(?:(?!.*elemento).*\n)*.*Villa dei Castelli").Groups[1].Value;
			await telefono.Tocca("carosello", elemento);
			// The lazy repeat stops at the first "<Segui>" after the venue's name, and group 2 is
			// its tap number.
			string segui = Regex.Match(telefono.Schermo(), @"Villa dei Castelli\n(.*\n)*?\s*\[(\d+)\] <Segui>").Groups[2].Value;
			await telefono.Esegui(segui);
			// The finally removes the saved favourite even when an assertion fails, so it does not
			// stay in storage.
			try
			{
				var giulia = await telefono.SulTelefono(() => Instance.getUtentiFromIdAsync(new System.Collections.Generic.List<string> { "uidGiuliaBianchi" }));
				Assert.Contains("locVillaFrascati", giulia.getUtenti().Single().k_preferiti);

				await telefono.Tocca("<Ho capito>");
				Assert.Contains("== cp_EventView", telefono.Schermo());
			}
			finally
			{
				await telefono.SulTelefono(() => Instance.eliminaOggettoAsync("LocaliPreferiti/uidGiuliaBianchi/locVillaFrascati"));
			}
		}

		[Fact]
		public async Task TutorialDisattivato_OGiaVistoDallaStessaUtente_NonSiApre()
		{
			using (var disattivato = await PrimoAccesso("41.9,12.5", () => Sistema.Memoria.Instance.deactivateAllTutorials()))
				Assert.StartsWith("== TabbedMenu", disattivato.Schermo());
			using var giaVisto = await PrimoAccesso("41.9,12.5", () =>
			{
				// Setting Giulia as the last logged user makes the seen flag below count as hers.
				Sistema.Memoria.Instance.salvaOggettoMemoria(Sistema.Memoria.LAST_LOGGED_USER, "uidGiuliaBianchi");
				Sistema.Memoria.Instance.salvaOggettoMemoria(Sistema.Memoria.HAS_USER_SEEN + "cp_EventView", true);
			});
			Assert.StartsWith("== TabbedMenu", giaVisto.Schermo());
		}

		/// <summary>
		/// Overrides mostraTutorial only to count its calls.
		/// </summary>
		class PaginaConTutorial : Pagine.cp_PaginaTutorial
		{
			public int mostrato;
			public override void mostraTutorial() => mostrato++;
		}

		[Fact]
		public async Task PaginaConTutorial_LoMostraAllaPrimaApparizione()
		{
			using var telefono = await Ambiente.Avvia();
			var pagina = telefono.SulTelefono(() => new PaginaConTutorial());
			// The same instance is pushed and popped twice, with Attendi letting each appearance
			// finish.
			for (int volta = 0; volta < 2; volta++)
			{
				await telefono.SulTelefono(() => App.mainPage.Navigation.PushModalAsync(pagina));
				await telefono.Attendi();
				await telefono.SulTelefono(() => App.mainPage.Navigation.PopModalAsync());
				await telefono.Attendi();
			}
			// One call across two appearances means only the first showed the tutorial.
			Assert.Equal(1, pagina.mostrato);
		}
	}
}
