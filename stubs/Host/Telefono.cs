// Phone stand-in: Telefono starts the app as the phone does and operates it from typed commands.
// Everything of the app runs on its main thread; Esegui returns when the app has settled.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
	public partial class Telefono : IDisposable
	{
		public const double Larghezza = 360, Altezza = 640;

		public const string Aiuto = @"comandi:
  N            tocca il controllo N (pulsante, riga, scheda, pin, voce della barra...)
  N testo      scrive testo nel campo N e lo conferma; sceglie nel controllo N:
               scelta (numero o testo della voce), data (gg/mm/aaaa), cursore (numero),
               interruttore (si/no), segmenti e carosello (numero da 1)
  r            tira per aggiornare la lista visibile
  n tipo [id] titolo | testo
               arriva una notifica (tipo evento, locale, utente con l'id; messaggio)
  b            indietro (avviso, popup, pagina modale, navigazione)
  testo o N    con un avviso aperto: risponde col pulsante (testo o numero);
               a una domanda col testo scritto
  ?            questo aiuto
  q            esce";

		internal readonly FiloPrincipale filo = new FiloPrincipale();
		internal readonly TextWriter uscita;
		readonly List<object> avvisi = new List<object>();
		List<Page> mostrate = new List<Page>();
		static int richiesteHttp;
		static long ultimaRisposta;
		static readonly ActivityListener ascoltoHttp = new ActivityListener
		{
			ShouldListenTo = s => s.Name == "System.Net.Http",
			Sample = (ref ActivityCreationOptions<ActivityContext> o) => ActivitySamplingResult.PropagationData,
			ActivityStarted = a => { Interlocked.Increment(ref richiesteHttp); Interlocked.Exchange(ref ultimaRisposta, Environment.TickCount64); },
			ActivityStopped = a => { Interlocked.Decrement(ref richiesteHttp); Interlocked.Exchange(ref ultimaRisposta, Environment.TickCount64); },
		};

		public Application App { get; private set; }

		// URIs the app asked the phone to open (browser, dialer, mail, navigator).
		public List<string> UriAperti { get; } = new List<string>();

		// Exceptions that reached the main thread (on a phone the app would close).
		public List<Exception> Errori => filo.Errori;

		static Telefono() => ActivitySource.AddActivityListener(ascoltoHttp);

		public Telefono(TextWriter uscita = null)
		{
			this.uscita = uscita ?? TextWriter.Null;
			filo.Errore = e => this.uscita.WriteLine("[eccezione] " + e);
		}

		public async Task Avvia()
		{
			SulTelefono(() =>
			{
				// The phone is set to Italian.
				CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("it-IT");
				Device.PlatformServices = new Servizi(this);
				Device.Info = new InfoSchermo();
				Device.SetIdiom(TargetIdiom.Phone);
				Ticker.SetDefault(new TickerFermo());
				DependencyService.Register<ISystemResourcesProvider, RisorseDiSistema>();
				MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (p, a) => avvisi.Add(a));
				MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (p, a) => avvisi.Add(a));
				MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (p, a) => avvisi.Add(a));
				PopupNavigation.Instance.PopAllAsync();
				App = new Hangover.App();
				// as the phone's platform does, a new root page starts with no modal page over it
				App.PropertyChanged += (s, e) => { while (e.PropertyName == nameof(Application.MainPage) && App.MainPage.Navigation.ModalStack.Count > 0) App.MainPage.Navigation.PopModalAsync(false); };
				Sincronizza();
				App.SendStart();
			});
			await Attendi();
		}

		// Runs code of the tests on the main thread.
		public T SulTelefono<T>(Func<T> f) => filo.Invoca(f);

		public void SulTelefono(Action a) => filo.Invoca(() => { a(); return 0; });

		public async Task Esegui(string comando)
		{
			comando = comando.Trim();
			await Attendi();
			SulTelefono(() =>
			{
				Disegna();
				string resto = "";
				int spazio = comando.IndexOf(' ');
				string primo = spazio < 0 ? comando : comando.Substring(0, spazio);
				if (spazio >= 0)
					resto = comando.Substring(spazio + 1).Trim();
				if (avvisi.Count > 0)
					Rispondi(comando);
				else if (comando == "b")
					Indietro();
				else if (comando == "r")
					TiraPerAggiornare();
				else if (primo == "n" && resto != "")
					Notifica(resto);
				else if (int.TryParse(primo, out int n) && n >= 1 && n <= controlli.Count)
					controlli[n - 1](resto);
				else
					throw new ArgumentException("comando non valido: " + comando + " (? per l'aiuto)");
			});
			await Attendi();
		}

		// Waits until the app has settled: nothing queued on the main thread, no request to the
		// server in flight nor answered in the last 150 ms (the app may be reading it off the main
		// thread before its next request), no async handler running and no loading indicator up, such
		// as the one of the sign-in the app starts by itself (unless they wait for an open alert).
		// A slow machine only makes it longer: it gives up after massimoMs with no request to the server.
		public async Task Attendi(int massimoMs = 20000)
		{
			var tempo = Stopwatch.StartNew();
			while (tempo.ElapsedMilliseconds < massimoMs || Volatile.Read(ref richiesteHttp) > 0 || Environment.TickCount64 - Interlocked.Read(ref ultimaRisposta) < massimoMs)
			{
				await Task.Delay(10);
				if (!filo.Fermo(30) || Volatile.Read(ref richiesteHttp) > 0 || Environment.TickCount64 - Interlocked.Read(ref ultimaRisposta) < 150 || (filo.InCorso > 0 && avvisi.Count == 0))
					continue;
				if (!SulTelefono(() => Sincronizza() || (avvisi.Count == 0 && PopupNavigation.Instance.PopupStack.Any(p => p is Hangover.Popup.p_Loading_indicator))) && filo.Fermo(0))
					return;
			}
			uscita.WriteLine("[in attesa] l'app lavora ancora");
		}

		internal void Apri(string uri)
		{
			UriAperti.Add(uri);
			uscita.WriteLine("[apre] " + uri);
		}

		// What is on screen, from the root page down to the current page, then the popups.
		List<Page> Catena()
		{
			var catena = new List<Page>();
			if (App?.MainPage == null)
				return catena;
			Page p = App.MainPage.Navigation.ModalStack.LastOrDefault() ?? App.MainPage;
			for (; p != null; p = (p as IPageContainer<Page>)?.CurrentPage)
				catena.Add(p);
			catena.AddRange(PopupNavigation.Instance.PopupStack);
			return catena;
		}

		// Does what the phone's renderers do for the pages shown: enables them (Xamarin.Forms holds
		// their alerts until then), gives them the screen size, and raises Appearing/Disappearing.
		bool Sincronizza()
		{
			bool cambiato = false;
			var catena = Catena();
			foreach (var p in Enumerable.Reverse(mostrate).Except(catena))
			{
				p.SendDisappearing();
				cambiato = true;
			}
			foreach (var p in catena)
			{
				if (!p.IsPlatformEnabled)
				{
					p.IsPlatformEnabled = true;
					cambiato = true;
				}
				if (!(p.Parent is Page) && p.Bounds.Size != new Size(Larghezza, Altezza))
					p.Layout(new Rectangle(0, 0, Larghezza, Altezza));
				if (!mostrate.Contains(p))
				{
					p.SendAppearing();
					cambiato = true;
				}
			}
			mostrate = catena;
			return cambiato;
		}

		void Rispondi(string risposta)
		{
			object avviso = avvisi[avvisi.Count - 1];
			var pulsanti = Pulsanti(avviso);
			string scelto = risposta == "b" ? pulsanti.LastOrDefault()
				: int.TryParse(risposta, out int n) && n >= 1 && n <= pulsanti.Count ? pulsanti[n - 1]
				: pulsanti.FirstOrDefault(x => string.Equals(x, risposta, StringComparison.OrdinalIgnoreCase));
			if (scelto == null && !(avviso is PromptArguments))
				throw new ArgumentException("risposta non valida: " + risposta);
			avvisi.Remove(avviso);
			switch (avviso)
			{
				case AlertArguments a:
					a.SetResult(scelto == a.Accept);
					break;
				case ActionSheetArguments s:
					s.SetResult(scelto);
					break;
				case PromptArguments p:
					p.SetResult(risposta == "b" ? null : risposta);
					break;
			}
		}

		static List<string> Pulsanti(object avviso)
		{
			switch (avviso)
			{
				case AlertArguments a:
					return new[] { a.Accept, a.Cancel }.Where(x => x != null).ToList();
				case ActionSheetArguments s:
					return s.Buttons.Concat(new[] { s.Destruction, s.Cancel }).Where(x => x != null).ToList();
				case PromptArguments p:
					return new[] { p.Accept, p.Cancel }.Where(x => x != null).ToList();
			}
			return new List<string>();
		}

		// The back key of an Android phone.
		void Indietro()
		{
			if (PopupNavigation.Instance.PopupStack.Count > 0)
			{
				PopupNavigation.Instance.PopAsync();
				return;
			}
			var modali = App.MainPage.Navigation.ModalStack;
			Page cima = modali.LastOrDefault() ?? App.MainPage;
			if (cima.SendBackButtonPressed())
				return;
			if (modali.Count > 0)
				App.MainPage.Navigation.PopModalAsync();
			else
				uscita.WriteLine("[chiude l'app]");
		}

		void TiraPerAggiornare()
		{
			var lista = liste.FirstOrDefault(l => l.IsPullToRefreshEnabled && l.IsEnabled);
			if (lista == null)
				throw new ArgumentException("nessuna lista da aggiornare");
			lista.BeginRefresh();
		}

		public void Dispose()
		{
			MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
			MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
			MessagingCenter.Unsubscribe<Page, PromptArguments>(this, Page.PromptSignalName);
			filo.Ferma();
		}
	}
}
