using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xunit;

namespace Hangover.Tests
{
	public class J07_EventiViciniTest
	{
		[Fact]
		public async Task Segmenti_Cursore_Oggi_PosizioneScelta()
		{
			using (var telefono = await Ambiente.Accedi())
			{
				// Rome: five events within 100 km, an ad row after the fourth.
				string schermo = telefono.Schermo();
				Assert.Contains("Notte Latina ai Castelli", schermo);
				Assert.Matches(@"riga 5\s+pubblicità", schermo);

				// 10 km leaves out the Frascati venue, also after going through the other segments.
				await telefono.Tocca("cursore", "10");
				Assert.DoesNotContain("Villa dei Castelli", telefono.Schermo());
				await telefono.Tocca("segmenti", "2");
				schermo = telefono.Schermo();
				Assert.Contains("Capodanno in Terrazza", schermo);
				Assert.DoesNotContain("Villa dei Castelli", schermo);
				await telefono.Tocca("segmenti", "3");
				Assert.Contains("Rock in Villa", telefono.Schermo());
				await telefono.Tocca("segmenti", "1");
				schermo = telefono.Schermo();
				Assert.Contains("Techno di Natale", schermo);
				Assert.DoesNotContain("Villa dei Castelli", schermo);
			}

			// No position: the city chosen in the popup is where the events are looked for.
			using (var telefono = await Ambiente.Accedi(posizione: null))
			{
				Assert.Contains("== p_PopupPosizione ==", telefono.Schermo());
				await telefono.Tocca("Regione", "Lomb");
				await telefono.Tocca("Lombardia");
				// The region list's selection cleared to null, as the phone may do, keeps the region.
				telefono.SulTelefono(() =>
				{
					var regioni = new View.view_Autosuggestion("Regione") { itemSource = new List<string> { "Lazio", "Lombardia" } };
					var lista = (ListView)((StackLayout)((Frame)regioni.Children[0]).Content).Children[1];
					lista.SelectedItem = new View.view_Autosuggestion.wrapperLista { titolo = "Lombardia" };
					lista.SelectedItem = null;
					Assert.Equal("Lombardia", regioni.selectedItem);
				});
				await telefono.Tocca("Seleziona la città", "Mil");
				await telefono.Tocca("Milano");
				await telefono.Tocca("<Seleziona>");
				string schermo = telefono.Schermo();
				Assert.Contains("Jazz al Magazzino", schermo);
				Assert.DoesNotContain("Techno di Natale", schermo);

				await telefono.Tocca("<Oggi>");
				await telefono.Esegui("r");
				schermo = telefono.Schermo();
				Assert.Contains("Navigli House Session", schermo);
				Assert.DoesNotContain("Jazz al Magazzino", schermo);
			}

			// The chooser's default (Lazio, Roma) taken as shown, by a user who lives in Milano.
			using (var telefono = await Ambiente.Accedi("giulia.bianchi@example.com", "hangover2", null))
			{
				await telefono.Tocca("<Seleziona>");
				string schermo = telefono.Schermo();
				Assert.Contains("Techno di Natale", schermo);
				Assert.DoesNotContain("Jazz al Magazzino", schermo);
			}
		}
	}
}
