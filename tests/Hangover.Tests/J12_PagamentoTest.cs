/*
 * Pays a presale by card. It first checks that a sale-only special offers buying but not booking.
 * It then checks that proceeding with empty fields and with a refused card keeps the user on the
 * card page with no ticket stored. Finally a local HTTP listener answers one payment request with
 * success, and the test checks the request body and the ticket the app keeps.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;
using static Hangover.PersistanceStorage.PersistanceStorage;

namespace Hangover.Tests
{
	public class J12_PagamentoTest
	{
		[Fact]
		public async Task PrevenditaACarta_CampoVuotoErrore_RifiutoTieneIlPopup_PagataSalvaIlBiglietto()
		{
			var (email, uid) = await NuovoUtente.Crea("Maschio");
			using var telefono = await Ambiente.Accedi(email, NuovoUtente.Password);
			// The Cenone is only for sale: buying is offered, booking is not.
			await telefono.Tocca("Capodanno in Terrazza");
			await telefono.Tocca("<Prenota>");
			await telefono.Tocca("Cenone");
			Assert.Matches(@"scegli: Cosa vuoi fare\?\s+\[1\] <Acquista>\s+\[2\] <Annulla>", telefono.Schermo());
			await telefono.Esegui("b");
			await telefono.Esegui("b");
			await telefono.Esegui("b");

			await telefono.Tocca("Hip Hop Friday");
			await telefono.Tocca("<Prenota>");
			await telefono.Tocca("Prevendita");
			Assert.Contains("Totale: 12 Euro", telefono.Schermo());
			await telefono.Tocca("<Procedi>");
			Assert.Contains("Nessuna selezione effettuata", telefono.Schermo());
			await telefono.Esegui("ok");

			// On the normal server URL, this card is answered with Pagamento rifiutato, as the
			// checks below show.
			await telefono.Tocca("Numero carta", "4242424242424242");
			await telefono.Tocca("\"MM\"", "12");
			await telefono.Tocca("\"YY\"", "28");
			await telefono.Tocca("\"CVC\"", "123");
			await telefono.Tocca("<Procedi>");
			Assert.Contains("Pagamento rifiutato", telefono.Schermo());
			await telefono.Esegui("ok");
			Assert.StartsWith("== p_CartaCredito ==", telefono.Schermo());
			// After the refusal, the current user has no tickets stored on the server.
			Assert.Empty((await telefono.SulTelefono(() => Instance.getBigliettiAsync(App.getCorrente()))).data);

			// A payment answered "paid" by a billing stand-in of this test alone, for this one request.
			var porta = new TcpListener(IPAddress.Loopback, 0);
			// Binding port 0 lets the system pick a free port. The port number is read, then the
			// socket is released so that HttpListener can claim it through its prefix.
			porta.Start();
			int numero = ((IPEndPoint)porta.LocalEndpoint).Port;
			porta.Stop();
			using var pagamenti = new HttpListener();
			pagamenti.Prefixes.Add("http://127.0.0.1:" + numero + "/");
			pagamenti.Start();
			var richiesta = Task.Run(async () =>
			{
				var contesto = await pagamenti.GetContextAsync();
				var corpo = JObject.Parse(await new StreamReader(contesto.Request.InputStream).ReadToEndAsync());
				// The reply echoes the request's ticket object under the key bigPagato, with code
				// "200". That is the ID the final assertion expects on the kept ticket.
				byte[] risposta = Encoding.UTF8.GetBytes(new JObject { ["code"] = "200", ["message"] = "ok", ["data"] = new JObject { ["bigPagato"] = corpo["ticket"] } }.ToString());
				await contesto.Response.OutputStream.WriteAsync(risposta);
				contesto.Response.Close();
				return (contesto.Request.Url.AbsolutePath, corpo);
			});
			string server = URL;
			// URL is the static base that request addresses are built from. It points at the
			// listener only for this tap and is restored in finally, so later code and tests reach
			// the real server even if the tap throws.
			URL = "http://127.0.0.1:" + numero + "/";
			try
			{
				await telefono.Tocca("<Procedi>");
			}
			finally
			{
				URL = server;
			}
			// Waits for the one request the listener serves, then returns its path and parsed
			// body.
			var (percorso, pagamento) = await richiesta;
			Assert.EndsWith("/postPagamentoBiglietto", percorso);
			Assert.Equal("4242424242424242", (string)pagamento["card"]["number"]);
			// The amount matches the Totale of 12 Euro shown before the card was entered.
			Assert.Equal(12, (double)pagamento["information"]["amount"]);
			Assert.Equal(uid, (string)pagamento["information"]["userid"]);
			Assert.Contains("Fatto! Trovi il biglietto", telefono.Schermo());
			await telefono.Esegui("ok");
			Assert.Contains("scheda Biglietti (1)", telefono.Schermo());
			Assert.Contains(telefono.SulTelefono(() => App.getCorrente().biglietti), b => b.ID == "bigPagato" && b.Tipo == "Prevendita" && b.IDEvento == "evHipHopRoma");
		}
	}
}
