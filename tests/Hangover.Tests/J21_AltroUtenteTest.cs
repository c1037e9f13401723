/*
 * Giulia signs in, opens Mario's profile from a news item, previews his photo, blocks and unblocks
 * him, then sends him a friend request. Mario then signs in and accepts it. Each step is checked
 * both on screen and in the stored user records read through Ambiente.Leggi. The request must
 * already be stored before Mario's session looks for it in his news.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Hangover.Model;
using Host;
using Xunit;
using static Hangover.PersistanceStorage.PersistanceStorage;

namespace Hangover.Tests
{
	// J21: another user's profile, reached from the news: photo preview, block / unblock, friendship
	// request sent by Giulia and accepted by Mario.
	public class J21_AltroUtenteTest
	{
		[Fact]
		public async Task J21_RichiestaDaGiulia_MarioAccetta_BloccoESblocco_Anteprima()
		{
			// The using block closes Giulia's phone before Mario's session starts.
			using (var giulia = await Ambiente.Accedi("giulia.bianchi@example.com", "hangover2"))
			{
				await giulia.Tocca("scheda Notizie");
				await giulia.Tocca("piace il tuo contenuto");
				Assert.Contains("== cp_ProfiloAltroUtente: Mario Rossi", giulia.Schermo());

				await giulia.Tocca("] immagine");
				Assert.Contains("== cp_AnteprimaFoto", giulia.Schermo());
				// Leaves the preview so the profile's buttons are on screen again for the taps
				// that follow.
				await giulia.Esegui("b");

				await giulia.Tocca("<Blocca>");
				Assert.Contains("Hai bloccato questo utente.", giulia.Schermo());
				// Reads Giulia's stored record, so this checks that the block was saved, not only
				// shown.
				Assert.Contains("uidMarioRossi", (await Ambiente.Leggi(giulia, "uidGiuliaBianchi")).k_bloccati);
				await giulia.Tocca("<Sblocca>");
				Assert.DoesNotContain("Hai bloccato", giulia.Schermo());
				// An empty list after unblocking shows the block added only Mario's entry.
				Assert.Empty((await Ambiente.Leggi(giulia, "uidGiuliaBianchi")).k_bloccati);

				await giulia.Tocca("<Aggiungi>");
				Assert.Contains("<Inviata> (disattivo)", giulia.Schermo());
				// The request is stored as a news item in Mario's record, carrying Giulia's id.
				Assert.Contains((await Ambiente.Leggi(giulia, "uidMarioRossi")).k_notizie.Values, n => n.Tipo == "RichiestaAmicizia" && n.IDUtente == "uidGiuliaBianchi");
				Assert.Empty(giulia.Errori);
			}

			using var mario = await Ambiente.Accedi();
			await mario.Tocca("scheda Notizie");
			await mario.Tocca("vuole fare amicizia");
			await mario.Tocca("<Accetta>");
			Assert.Contains("<Amici> (disattivo)", mario.Schermo());
			// Both records are checked because accepting must write the friendship on each side.
			Assert.Contains("uidGiuliaBianchi", (await Ambiente.Leggi(mario, "uidMarioRossi")).k_amici);
			Assert.Contains("uidMarioRossi", (await Ambiente.Leggi(mario, "uidGiuliaBianchi")).k_amici);
			Assert.Empty(mario.Errori);
		}
	}
}
