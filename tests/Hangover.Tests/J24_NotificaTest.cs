using System.Threading.Tasks;
using Xunit;

namespace Hangover.Tests
{
	// J24: a notification arrives while the menu is open; p_Notifica shows it and a tap opens its
	// page above the menu.
	public class J24_NotificaTest
	{
		[Fact]
		public async Task J24_NotificaDiUnEvento_TapApreLaPaginaDellEvento()
		{
			using var telefono = await Ambiente.Accedi();
			await telefono.Esegui("n evento evTechnoNatale Festa stasera | Ti aspettiamo in pista");
			string schermo = telefono.Schermo();
			Assert.Contains("== p_Notifica", schermo);
			Assert.Contains("Ti aspettiamo in pista", schermo);

			await telefono.Tocca("Festa stasera");
			schermo = telefono.Schermo();
			Assert.DoesNotContain("p_Notifica", schermo);
			Assert.Contains("== cp_PaginaEvento: Techno di Natale", schermo);
			Assert.Empty(telefono.Errori);
		}

		// Each notification closes itself after four seconds, not the one that came after it.
		[Fact]
		public async Task J24_DueNotifiche_LaPrimaNonChiudeLaSeconda()
		{
			using var telefono = await Ambiente.Accedi();
			var arrivo = System.Diagnostics.Stopwatch.StartNew();
			await telefono.Esegui("n evento evTechnoNatale Prima | Prima notifica");
			await Task.Delay(System.Math.Max(0, 2500 - (int)arrivo.ElapsedMilliseconds));
			await telefono.Esegui("n evento evTechnoNatale Seconda | Seconda notifica");
			await Task.Delay(System.Math.Max(0, 5000 - (int)arrivo.ElapsedMilliseconds));
			await telefono.Attendi();
			Assert.Contains("Seconda notifica", telefono.Schermo());
		}
	}
}
