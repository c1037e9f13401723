using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using Host;
using Xunit;
using static Hangover.PersistanceStorage.PersistanceStorage;

namespace Hangover.Tests
{
	// J2-J6 and J19: e-mail login, anonymous entry, password recovery, sign-up, Facebook, logout.
	public class J02_J06_J19_AccessoTest
	{
		/// <summary>
		/// Asserts that the message is on screen, dismisses it with "ok", and checks that the error
		/// did not let the user into the menu.
		/// </summary>
		static async Task Errore(Telefono telefono, string testo)
		{
			Assert.Contains(testo, telefono.Schermo());
			await telefono.Esegui("ok");
			Assert.DoesNotContain("TabbedMenu", telefono.Schermo());
		}

		[Fact]
		public async Task J02_PasswordErrata_EmailSconosciuta_CampoVuoto_MostranoLErrore()
		{
			using var telefono = await Ambiente.Avvia();
			await telefono.Tocca("<Accedi>");
			// With the form still empty, the missing e-mail is the first error reported.
			await telefono.Tocca("<Login>");
			await Errore(telefono, "Inserisci l'email");
			await telefono.Tocca("campo \"Email\"", "mario.rossi@example.com");
			await telefono.Tocca("campo \"Password\"", "sbagliata");
			await telefono.Tocca("<Login>");
			await Errore(telefono, "Password errata");
			await telefono.Tocca("campo \"Email\"", "nessuno@example.com");
			await telefono.Tocca("<Login>");
			await Errore(telefono, "Nessun account con questa email");
		}

		// With the service offline, its reason is shown and the loading indicator closed (login and
		// anonymous entry).
		[Fact]
		public async Task J02_J03_ServizioNonDisponibile_AvvisoEPaginaUtilizzabile()
		{
			using var telefono = await Ambiente.Avvia();
			// Takes the shared server offline. The finally block below must restore it, or every
			// later test would meet the maintenance message.
			await new HttpClient().PatchAsync(URL + "StatoServizio.json", new StringContent("{\"online\":false,\"reason\":\"Servizio in manutenzione\"}"));
			try
			{
				await telefono.Tocca("<Accedi>");
				await telefono.Tocca("campo \"Email\"", "mario.rossi@example.com");
				await telefono.Tocca("campo \"Password\"", "hangover1");
				await telefono.Tocca("<Login>");
				await Errore(telefono, "Servizio in manutenzione");
				// StartsWith checks that the login popup is still the page on top, not just
				// somewhere on screen.
				Assert.StartsWith("== p_RegularLogin", telefono.Schermo());
				await telefono.Tocca("<X>");
				await telefono.Tocca("<Entra senza registrarti>");
				await Errore(telefono, "Servizio in manutenzione");
				Assert.StartsWith("== cp_LoginPage", telefono.Schermo());
			}
			finally
			{
				await new HttpClient().PatchAsync(URL + "StatoServizio.json", new StringContent("{\"online\":true,\"reason\":\"\"}"));
			}
		}

		[Fact]
		public void J02_AltroAccountConLaStessaPassword_PulisceLaMemoria()
		{
			var memoria = Sistema.Memoria.Instance;
			// Uses no Telefono, only a fresh device folder, so no credentials or flags left by
			// earlier tests are read.
			Environment.SetEnvironmentVariable("HANGOVER_DEVICE", System.IO.Directory.CreateTempSubdirectory("hangover-test").FullName);
			memoria.setCredenziali("mario.rossi@example.com", "comune1");
			memoria.salvaOggettoMemoria(Sistema.Memoria.HAS_USER_SEEN + "cp_EventView", true);
			// A login with a different e-mail and the same password must drop the seen flag stored
			// for the previous account.
			memoria.isNewLogin("giulia.bianchi@example.com", "comune1");
			Assert.False(memoria.isInMemoria(Sistema.Memoria.HAS_USER_SEEN + "cp_EventView"));
		}

		[Fact]
		public async Task J03_Anonimo_ApreIlMenu_LeSchedeConAccountApronoLaPaginaDiRegistrazione()
		{
			using var telefono = await Ambiente.Avvia();
			await telefono.Tocca("<Entra senza registrarti>");
			Assert.Contains("== TabbedMenu", telefono.Schermo());
			// For an anonymous user, each of these tabs opens the attract page instead of its
			// content, and "b" goes back to the menu.
			foreach (string scheda in new[] { "scheda Biglietti", "scheda Notizie" })
			{
				await telefono.Tocca(scheda);
				Assert.Contains("== cp_AttractModePage", telefono.Schermo());
				await telefono.Esegui("b");
			}
			await telefono.Tocca("scheda Eventi");
			await telefono.Tocca("Techno di Natale");
			// Booking from an event's detail also needs an account, so it leads to the same
			// attract page.
			await telefono.Tocca("<Prenota>");
			Assert.Contains("== cp_AttractModePage", telefono.Schermo());
			await telefono.Esegui("b");
			await telefono.Tocca("scheda Profilo");
			Assert.Contains("== cp_AttractModePage", telefono.Schermo());
		}

		[Fact]
		public async Task J04_RecuperaPassword_RegistraLaRichiestaEConferma_EmailSconosciuta_Errore()
		{
			using var telefono = await Ambiente.Avvia();
			await telefono.Tocca("<Accedi>");
			await telefono.Tocca("<Recupera password>");
			await telefono.Tocca("campo \"Email\"", "nessuno@example.com");
			await telefono.Tocca("<Invia>");
			await Errore(telefono, "Nessun account con questa email");

			await telefono.Tocca("<Accedi>");
			await telefono.Tocca("<Recupera password>");
			await telefono.Tocca("campo \"Email\"", "giulia.bianchi@example.com");
			await telefono.Tocca("<Invia>");
			Assert.Contains("Email per reimpostare la password inviata a giulia.bianchi@example.com", telefono.Schermo());
			// The server's record of reset requests holds the known user's uid, and the unknown
			// e-mail left no entry.
			string richieste = await new HttpClient().GetStringAsync(URL + "_auth/reset.json");
			Assert.Contains("\"uidGiuliaBianchi\"", richieste);
			Assert.DoesNotContain("nessuno@example.com", richieste);
		}

		/// <summary>
		/// The repeat-password field is passed separately so a test can enter a mismatch.
		/// </summary>
		static async Task CompilaPrimaPagina(Telefono telefono, string nome, string email, string password, string ripeti)
		{
			await telefono.Tocca("campo \"Nome\"", nome);
			await telefono.Tocca("campo \"Cognome\"", "Verdi");
			await telefono.Tocca("campo \"Email\"", email);
			await telefono.Tocca("campo \"Password\"", password);
			await telefono.Tocca("campo \"Ripeti la password\"", ripeti);
			await telefono.Tocca("<Avanti>");
		}

		// pg2 (birth date) and pg3 (Milano, terms) of the wizard, then Avanti registers; going back
		// to pg2 and on again, pg3 shows (and keeps) the default city.
		static async Task CompilaDataECitta(Telefono telefono, bool indietroEAvanti = false)
		{
			// The birth date is entered as day/month/year.
			await telefono.Tocca("data ", "15/03/1995");
			await telefono.Tocca("<Avanti>");
			// Typing part of the name filters the suggestions, and the tap picks the full entry.
			await telefono.Tocca("campo \"Regione\"", "Lomb");
			await telefono.Tocca("Lombardia");
			await telefono.Tocca("Seleziona la città", "Mil");
			await telefono.Tocca("Milano");
			if (indietroEAvanti)
			{
				await telefono.Tocca("<Annulla>");
				await telefono.Tocca("<Avanti>");
			}
			await telefono.Tocca("<Tick");
			await telefono.Tocca("<Avanti>");
		}

		[Fact]
		public async Task J05_Registrazione_CreaAccountEUtenteConLaCittaScelta()
		{
			using var telefono = await Ambiente.Avvia();
			await telefono.Tocca("Registrati>");
			// The random part keeps the address unique, since accounts created by earlier runs on
			// the shared server are still there.
			string email = "luca." + Guid.NewGuid().ToString("N") + "@example.com";
			await CompilaPrimaPagina(telefono, "Luca", email, "segreto1", "segreto1");
			await CompilaDataECitta(telefono);

			Assert.Contains("== TabbedMenu", telefono.Schermo());
			var salvato = await Salvato(telefono);
			Assert.Equal(("Luca", "Milano", "Lombardia"), (salvato.Nome, salvato.Citta, salvato.Regione));
		}

		static async Task<Model.Utente> Salvato(Telefono telefono)
		{
			// Reads the user back from the server by the current id, so the check covers what was
			// saved, not the in-memory user.
			return await Ambiente.Leggi(telefono, telefono.SulTelefono(() => App.getCorrente().ID));
		}

		[Fact]
		public async Task J05_CampoMancante_PasswordDiverse_Errore_CittaMostrataDopoIndietro()
		{
			using var telefono = await Ambiente.Avvia();
			await telefono.Tocca("Registrati>");
			// Back on the first step changes nothing.
			telefono.SulTelefono(() => ((Pagine.cp_Registrazione)((Xamarin.Forms.NavigationPage)App.mainPage).CurrentPage).decrementaPagina());
			await telefono.Tocca("<Avanti>");
			// Avanti on an empty form stops at the missing first name.
			await Errore(telefono, "Inserisci il nome");
			string email = "anna." + Guid.NewGuid().ToString("N") + "@example.com";
			await CompilaPrimaPagina(telefono, "Anna", email, "segreto1", "segreto2");
			await Errore(telefono, "Le password non coincidono");
			await telefono.Tocca("campo \"Ripeti la password\"", "segreto1");
			await telefono.Tocca("<Avanti>");
			await CompilaDataECitta(telefono, indietroEAvanti: true);
			// The Milano chosen before going back is not what gets saved. The account gets Roma,
			// the default shown on returning to the city page.
			Assert.Equal("Roma", (await Salvato(telefono)).Citta);
		}

		[Fact]
		public async Task J06_Facebook_NessunProfilo_Nuovo_Conosciuto()
		{
			try
			{
				// The first tap happens with HANGOVER_FACEBOOK unset, so no profile comes back and
				// the login page stays.
				using var telefono = await Ambiente.Avvia();
				await telefono.Tocca("<Facebook>");
				Assert.Contains("== cp_LoginPage", telefono.Schermo());

				string id = Guid.NewGuid().ToString("N");
				// A fresh id that matches no account leads to sign-up, with the wizard prefilled
				// from the profile and the female gender shown as Donna.
				Environment.SetEnvironmentVariable("HANGOVER_FACEBOOK", "{\"id\":\"" + id + "\",\"first_name\":\"Sara\",\"last_name\":\"Neri\",\"email\":\"sara@example.com\",\"gender\":\"female\",\"picture\":{\"data\":{\"url\":\"https://graph.example/sara.jpg\"}}}");
				await telefono.Tocca("<Facebook>");
				string schermo = telefono.Schermo();
				Assert.Contains("== cp_Registrazione", schermo);
				Assert.Contains("campo \"Nome\" = \"Sara\"", schermo);
				Assert.Contains("*Donna*", schermo);
				await telefono.Tocca("<Avanti>");
				await CompilaDataECitta(telefono);
				Assert.Contains("== TabbedMenu", telefono.Schermo());

				// This id belongs to a seeded user, so this login goes straight to the menu as
				// that user.
				Environment.SetEnvironmentVariable("HANGOVER_FACEBOOK", "{\"id\":\"1020304050\",\"first_name\":\"Paolo\",\"last_name\":\"Esposito\",\"email\":\"paolo.esposito@example.com\",\"gender\":\"male\",\"picture\":\"\"}");
				using var altro = await Ambiente.Avvia();
				await altro.Tocca("<Facebook>");
				Assert.Contains("== TabbedMenu", altro.Schermo());
				Assert.Equal("uidPaoloEsposito", altro.SulTelefono(() => App.getCorrente().ID));
			}
			finally
			{
				// Clears the profile so later tests again see no Facebook session.
				Environment.SetEnvironmentVariable("HANGOVER_FACEBOOK", null);
			}
		}

		[Fact]
		public async Task J19_Logout_TornaAlLoginEAlProssimoAvvioResta()
		{
			using (var telefono = await Ambiente.Avvia(email: "mario.rossi@example.com", password: "hangover1"))
			{
				await telefono.Tocca("scheda Profilo");
				await telefono.Tocca("barra <Impostazioni");
				await telefono.Tocca("Esci");
				Assert.Contains("== cp_LoginPage", telefono.Schermo());
				// nothing of the old menu is left behind the login page
				await telefono.Esegui("b");
				Assert.StartsWith("== cp_LoginPage", telefono.Schermo());
			}
			// The same phone started again.
			typeof(Pagine.cp_LoginPage).GetField("prima", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
			using var dopo = new Telefono();
			await dopo.Avvia();
			Assert.Contains("== cp_LoginPage", dopo.Schermo());
		}
	}
}
