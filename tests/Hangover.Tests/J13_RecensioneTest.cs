/*
 * Writes a review of Halloween sul Tevere as a new user who holds a Lista ticket for it. An empty
 * text is refused with an error. A titled review rated 3 is then stored on the event, the user
 * gets the first level, and the review button turns off. The stored review and level are read back
 * from the server.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Xunit;
using static Hangover.PersistanceStorage.PersistanceStorage;

namespace Hangover.Tests
{
	public class J13_RecensioneTest
	{
		[Fact]
		public async Task RecensioneDiEventoPassato_TestoVuotoErrore_SalvataSullEventoELivelloSale()
		{
			// The Lista ticket for evHalloween is created along with the account, before signing
			// in.
			var (email, uid) = await NuovoUtente.Crea("Maschio", new { IDEvento = "evHalloween", IDLocale = "locTerrazzaTevere", Tipo = "Lista" });
			using var telefono = await Ambiente.Accedi(email, NuovoUtente.Password);
			await telefono.Tocca("scheda Cerca");
			await telefono.Tocca("segmenti", "2");
			await telefono.Tocca("cerca", "Halloween");
			await telefono.Tocca("Halloween sul Tevere");
			await telefono.Tocca("segmenti", "3");
			await telefono.Tocca("<Scrivi una recensione>");
			await telefono.Tocca("Titolo", "Serata riuscita");
			await telefono.Tocca("<Invia>");
			Assert.Contains("Scrivi titolo e testo della recensione", telefono.Schermo());
			await telefono.Esegui("ok");

			await telefono.Tocca("testo", "Musica buona e costumi bellissimi.");
			await telefono.Tocca("cursore", "3");
			await telefono.Tocca("<Invia>");
			// no level before: the table's first level comes with the first review
			await Task.Delay(1500);
			await telefono.Attendi();
			Assert.Contains("Nuovo livello raggiunto: Novizio", telefono.Schermo());
			await Task.Delay(3000);
			await telefono.Attendi();
			string schermo = telefono.Schermo();
			Assert.Contains("Serata riuscita", schermo);
			Assert.Contains("<Hai già recensito questo evento> (disattivo)", schermo);

			await telefono.Tocca("scheda Profilo");
			schermo = telefono.Schermo();
			// The profile shows the new level with one review.
			Assert.Matches(@"Novizio\s+1\s+avanzamento 0%\s+3", schermo);
			// Reads the event and the user back through the phone's storage calls, so the check
			// covers what was saved and not just what is shown.
			var evento = (await telefono.SulTelefono(() => Instance.getEventiFromIdAsync(new List<string> { "evHalloween" }))).getEventi()[0];
			Assert.Contains(evento.recensioni, r => r.IDUtente == uid && r.titolo == "Serata riuscita" && r.voto == 3);
			var utente = (await telefono.SulTelefono(() => Instance.getUtentiFromIdAsync(new List<string> { uid }))).getUtenti()[0];
			Assert.Equal("Novizio", utente.status);
		}
	}
}
