/*
 * Checks the first screen on start. Without saved credentials, the login page shows its three
 * entries and Accedi opens the e-mail popup. With credentials saved by Ambiente.Avvia, the phone
 * logs in by itself and opens the tabbed menu.
 */
using System.Threading.Tasks;
using Xunit;

namespace Hangover.Tests
{
	public class J01_AvvioTest
	{
		[Fact]
		public async Task SenzaCredenziali_MostraLaPaginaDiLoginEAccediApreIlPopup()
		{
			using var telefono = await Ambiente.Avvia();
			string schermo = telefono.Schermo();
			Assert.Contains("== cp_LoginPage ==", schermo);
			Assert.Contains("<Accedi>", schermo);
			Assert.Contains("<Entra senza registrarti>", schermo);
			Assert.Contains("Registrati>", schermo);

			await telefono.Tocca("<Accedi>");
			Assert.Contains("== p_RegularLogin ==", telefono.Schermo());
		}

		[Fact]
		public async Task ConCredenzialiSalvate_AccedeEApreIlMenu()
		{
			using var telefono = await Ambiente.Avvia(email: "mario.rossi@example.com", password: "hangover1");
			string schermo = telefono.Schermo();
			Assert.Contains("TabbedMenu", schermo);
			Assert.DoesNotContain("== cp_LoginPage ==", schermo);
		}
	}
}
