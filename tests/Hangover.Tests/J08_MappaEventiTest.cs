using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace Hangover.Tests
{
	public class J08_MappaEventiTest
	{
		// The carousel item marked as current, up to the next item.
		static string ElementoCorrente(string schermo) => Regex.Match(schermo, @"> elemento \d+\n(.*\n)*?(?=\s*elemento|\s*$)").Value;

		[Fact]
		public async Task Filtri_RestringonoPinECarosello_IlPinMostraIlSuoEvento()
		{
			using var telefono = await Ambiente.Accedi();
			await telefono.Tocca("<U+F21D>");
			Assert.Contains("== p_Filtri ==", telefono.Schermo());

			// Any day, any genre, up to 10 euro: the free Rock in Villa and the 8 euro Notte Latina.
			await telefono.Tocca("interruttore", "no");
			await telefono.Tocca("cursore", "10");
			await telefono.Tocca("<Applica>");
			string schermo = telefono.Schermo();
			Assert.Equal(2, Regex.Matches(schermo, @"\] pin ").Count);
			Assert.Contains("carosello 1/2", schermo);
			Assert.DoesNotContain("Techno di Natale", schermo);

			await telefono.Tocca("pin Rock in Villa");
			Assert.Contains("Rock in Villa", ElementoCorrente(telefono.Schermo()));
			await telefono.Tocca("pin Notte Latina ai Castelli");
			Assert.Contains("Notte Latina ai Castelli", ElementoCorrente(telefono.Schermo()));
		}
	}
}
