/*
 * Checks the Biglietti tab for an account created with a list ticket and a presale. Rows show the
 * image, QR code and venue. A ticket added on the server appears after refreshing. Only the
 * presale opens a QR page.
 */
using System.Threading.Tasks;
using Xunit;
using static Hangover.PersistanceStorage.PersistanceStorage;

namespace Hangover.Tests
{
	public class J14_BigliettiTest
	{
		[Fact]
		public async Task SchedaBiglietti_ListaAggiornaEQRDelBigliettoValido()
		{
			var (email, uid) = await NuovoUtente.Crea("Femmina",
				new { IDEvento = "evHalloween", IDLocale = "locTerrazzaTevere", Tipo = "Lista" },
				new { IDEvento = "evCapodannoTerrazza", IDLocale = "locTerrazzaTevere", Tipo = "Prevendita", IDPrezzo = "przCapodanno" });
			using var telefono = await Ambiente.Accedi(email, NuovoUtente.Password);
			await telefono.Tocca("scheda Biglietti");
			string schermo = telefono.Schermo();
			// The presale row carries its QR code, "event uid type" at 100x100. The QR page below
			// shows the same text at 200x200.
			Assert.Matches(@"immagine biglietto_prevendita.png\s+codice QR_CODE ""evCapodannoTerrazza " + uid + @" Prevendita"" 100x100\s+Capodanno in Terrazza\s+presso\s+Terrazza sul Tevere", schermo);
			Assert.Contains("Halloween sul Tevere", schermo);
			Assert.DoesNotContain("Techno di Natale", schermo);

			await Instance.caricaOggettoAsync("Biglietto/" + uid + "/bigNuovo", new { IDEvento = "evTechnoNatale", IDLocale = "locNotteRomana", Tipo = "Lista" });
			// "r" refreshes the list, which picks up bigNuovo written straight to the server.
			await telefono.Esegui("r");
			Assert.Contains("Techno di Natale", telefono.Schermo());

			await telefono.Tocca("Halloween sul Tevere");
			// Tapping the Lista ticket opens no QR page.
			Assert.DoesNotContain("p_QRBiglietto", telefono.Schermo());
			await telefono.Tocca("Capodanno in Terrazza");
			Assert.Equal("== p_QRBiglietto ==\n  codice QR_CODE \"evCapodannoTerrazza " + uid + " Prevendita\" 200x200\n", telefono.Schermo());
		}
	}
}
