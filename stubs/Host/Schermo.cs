// Phone stand-in: draws what the phone would show as an indented text tree, numbering each control
// a person can operate, and keeps for each number what operating it does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
	public partial class Telefono
	{
		readonly List<Action<string>> controlli = new List<Action<string>>();
		readonly List<ListView> liste = new List<ListView>();
		readonly ConditionalWeakTable<CarouselView, Dictionary<object, View>> elementi = new ConditionalWeakTable<CarouselView, Dictionary<object, View>>();
		StringBuilder testo;
		bool numera;

		// The screen as text; the numbers are those Esegui("N ...") operates.
		public string Schermo() => SulTelefono(Disegna);

		// Number of the control whose line, or the block under it, shows the given text (the
		// innermost one); 0 if none.
		public int Numero(string cerca)
		{
			var righe = Schermo().Split('\n');
			for (int j = 0; j < righe.Length; j++)
			{
				if (!righe[j].Contains(cerca))
					continue;
				int rientro = int.MaxValue;
				for (int k = j; k >= 0; k--)
				{
					int r = righe[k].Length - righe[k].TrimStart().Length;
					if (k != j && r >= rientro)
						continue;
					rientro = r;
					var m = Regex.Match(righe[k], @"^\s*\[(\d+)\] ");
					if (m.Success)
						return int.Parse(m.Groups[1].Value);
				}
			}
			return 0;
		}

		// Operates the control that shows the given text, with an optional value.
		public Task Tocca(string cerca, string valore = "")
		{
			int n = Numero(cerca);
			if (n == 0)
				throw new ArgumentException("non c'è sullo schermo: " + cerca);
			return Esegui(n + " " + valore);
		}

		string Disegna()
		{
			controlli.Clear();
			liste.Clear();
			testo = new StringBuilder();
			numera = avvisi.Count == 0;
			var catena = Catena();
			// Only the topmost popup, or the first page of the chain, is drawn, so pages a phone
			// would still show behind a popup are not listed.
			Page cima = PopupNavigation.Instance.PopupStack.LastOrDefault() ?? catena.FirstOrDefault();
			if (cima != null)
				Pagina(cima, 0);
			if (avvisi.Count > 0)
				Avviso(avvisi[avvisi.Count - 1]);
			return testo.ToString();
		}

		void Riga(int livello, string riga, Action<string> azione = null)
		{
			string rientro = new string(' ', livello * 2);
			riga = string.Join("\n" + rientro, (riga ?? "").Trim().Split('\n').Select(x => x.TrimEnd()));
			testo.Append(rientro);
			if (azione != null && numera)
			{
				controlli.Add(azione);
				testo.Append('[').Append(controlli.Count).Append("] ");
			}
			// Icon-font glyphs (private use area) as their code.
			testo.AppendLine(Regex.Replace(riga, "[\ue000-\uf8ff]", c => "U+" + ((int)c.Value[0]).ToString("X4")));
		}

		void Pagina(Page p, int livello)
		{
			if (p is NavigationPage n)
			{
				Pagina(n.CurrentPage, livello);
				return;
			}
			Riga(livello, "== " + p.GetType().Name + (string.IsNullOrEmpty(p.Title) ? "" : ": " + p.Title) + " ==");
			foreach (var voce in p.ToolbarItems)
				Riga(livello + 1, "barra <" + (voce.Text ?? Sorgente(voce.IconImageSource)) + ">", voce.IsEnabled ? _ => ((IMenuItemController)voce).Activate() : (Action<string>)null);
			if (p is TabbedPage t)
			{
				if (SchedeVisibili(t))
					foreach (var scheda in t.Children)
					{
						string badge = Plugin.Badge.Abstractions.TabBadge.GetBadgeText(scheda);
						Riga(livello + 1, "scheda " + Titolo(scheda) + (string.IsNullOrEmpty(badge) ? "" : " (" + badge + ")") + (scheda == t.CurrentPage ? " *" : ""), _ => t.CurrentPage = scheda);
					}
				Pagina(t.CurrentPage, livello + 1);
			}
			else if (p is ContentPage c)
				Vista(c.Content, livello + 1);
		}

		static string Titolo(Page p) => !string.IsNullOrEmpty(p.Title) ? p.Title : p is NavigationPage n ? Titolo(n.RootPage) : Sorgente(p.IconImageSource);

		void Vista(View v, int livello)
		{
			if (v == null || !v.IsVisible)
				return;
			var tap = v.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
			Action<string> tocco = tap.Count == 0 ? null : (Action<string>)(_ => tap.ForEach(t => t.SendTapped(v)));
			if (!v.IsEnabled)
				tocco = null;
			if (VistaDiAltri(v, livello, tocco))
				return;
			switch (v)
			{
				case Label l:
					string scritta = l.Text ?? l.FormattedText?.ToString();
					if (!string.IsNullOrWhiteSpace(scritta) || tocco != null)
						Riga(livello, scritta, tocco);
					break;
				case Button b:
					Riga(livello, "<" + (string.IsNullOrEmpty(b.Text) ? Sorgente(b.ImageSource) : b.Text) + ">" + (b.IsEnabled ? "" : " (disattivo)"), b.IsEnabled ? _ => b.SendClicked() : (Action<string>)null);
					break;
				case Entry e:
					Riga(livello, "campo \"" + e.Placeholder + "\" = \"" + (e.IsPassword ? new string('*', e.Text?.Length ?? 0) : e.Text) + "\"", Abilitato(e, x => { e.Text = x; e.SendCompleted(); }));
					break;
				case Editor e:
					Riga(livello, e.IsEnabled ? "testo \"" + e.Placeholder + "\" = \"" + e.Text + "\"" : e.Text, Abilitato(e, x => { e.Text = x; e.SendCompleted(); }));
					break;
				case SearchBar s:
					Riga(livello, "cerca \"" + s.Placeholder + "\" = \"" + s.Text + "\"", Abilitato(s, x => { s.Text = x; s.OnSearchButtonPressed(); }));
					break;
				case Picker p:
					var voci = p.Items.ToList();
					Riga(livello, "scelta \"" + p.Title + "\" = \"" + (p.SelectedIndex >= 0 && p.SelectedIndex < voci.Count ? voci[p.SelectedIndex] : "") + "\" (" + string.Join(" | ", voci.Select((x, i) => (i + 1) + " " + x)) + ")",
						Abilitato(p, x => p.SelectedIndex = Indice(x, voci)));
					break;
				case DatePicker d:
					Riga(livello, "data " + d.Date.ToString("dd/MM/yyyy"), Abilitato(d, x => d.Date = DateTime.ParseExact(x, new[] { "d/M/yyyy", "yyyy-M-d" }, CultureInfo.InvariantCulture, DateTimeStyles.None)));
					break;
				case Switch s:
					Riga(livello, "interruttore " + (s.IsToggled ? "sì" : "no"), Abilitato(s, x => s.IsToggled = x == "" ? !s.IsToggled : x == "si" || x == "sì" || x == "1" || x == "on"));
					break;
				case Slider s:
					Riga(livello, "cursore " + s.Value.ToString("0.##", CultureInfo.InvariantCulture) + " (" + s.Minimum + "-" + s.Maximum + ")", Abilitato(s, x => s.Value = double.Parse(x, CultureInfo.InvariantCulture)));
					break;
				case ActivityIndicator a:
					if (a.IsRunning)
						Riga(livello, "(caricamento...)");
					break;
				case ProgressBar b:
					Riga(livello, "avanzamento " + (b.Progress * 100).ToString("0", CultureInfo.InvariantCulture) + "%");
					break;
				case Image i:
					Riga(livello, "immagine " + Sorgente(i.Source), tocco);
					break;
				case Hangover.View.view_pubblicitaria p:
					// the phone's ad banner (no ad service here)
					Riga(livello, "pubblicità " + p.Size);
					break;
				case ListView l:
					Lista(l, livello);
					break;
				case CarouselView c:
					Carosello(c, livello, tocco);
					break;
				case Layout layout:
					if (tocco != null)
						Riga(livello++, "(tocca)", tocco);
					foreach (var figlio in layout.Children.OfType<View>())
						Vista(figlio, livello);
					break;
			}
		}

		static Action<string> Abilitato(View v, Action<string> azione) => v.IsEnabled ? azione : null;

		static int Indice(string x, List<string> voci)
		{
			int i = voci.FindIndex(v => string.Equals(v, x, StringComparison.OrdinalIgnoreCase));
			if (i < 0 && int.TryParse(x, out int n) && n >= 1 && n <= voci.Count)
				i = n - 1;
			if (i < 0)
				throw new ArgumentException("voce non presente: " + x);
			return i;
		}

		static string Sorgente(ImageSource s)
		{
			switch (s)
			{
				case FileImageSource f: return f.File;
				case UriImageSource u: return u.Uri?.ToString();
				case FontImageSource f: return f.Glyph;
				case null: return "(nessuna)";
				default: return "(immagine)";
			}
		}

		void Lista(ListView l, int livello)
		{
			liste.Add(l);
			Riga(livello, "lista" + (l.IsRefreshing ? " (aggiornamento...)" : ""));
			if (l.Header is View testa)
				Vista(testa, livello + 1);
			var righe = l.TemplatedItems;
			for (int i = 0; i < righe.Count; i++)
			{
				Cell cella = righe[i];
				int indice = i;
				Action<string> tocco = cella.IsEnabled ? _ => l.NotifyRowTapped(indice, cella) : (Action<string>)null;
				switch (cella)
				{
					case TextCell t:
						Riga(livello + 1, t.Text + (string.IsNullOrEmpty(t.Detail) ? "" : " - " + t.Detail), tocco);
						break;
					case ViewCell v:
						Riga(livello + 1, "riga " + (i + 1) + (l.SelectedItem != null && l.SelectedItem == cella.BindingContext ? " *" : ""), tocco);
						Vista(v.View, livello + 2);
						break;
				}
			}
			if (l.Footer is View piede)
				Vista(piede, livello + 1);
		}

		// Carousel items built from its own ItemTemplate; "N k" moves it to item k, "N" taps it.
		void Carosello(CarouselView c, int livello, Action<string> tocco)
		{
			var lista = c.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
			Riga(livello, "carosello " + (c.Position + 1) + "/" + lista.Count, x =>
			{
				if (x == "" && tocco != null)
					tocco(x);
				else
				{
					int pos = int.Parse(x) - 1;
					c.Position = pos;
				}
			});
			if (!elementi.TryGetValue(c, out var viste))
			{
				elementi.Add(c, viste = new Dictionary<object, View>());
				// as the phone's renderer does, CurrentItem follows Position, however it is moved
				c.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(CarouselView.Position)) c.CurrentItem = c.ItemsSource?.Cast<object>().ElementAtOrDefault(c.Position); };
			}
			for (int i = 0; i < lista.Count; i++)
			{
				object elemento = lista[i];
				Riga(livello + 1, (i == c.Position ? "> " : "") + "elemento " + (i + 1));
				if (c.ItemTemplate == null)
				{
					Riga(livello + 2, elemento?.ToString());
					continue;
				}
				if (!viste.TryGetValue(elemento, out View vista))
				{
					viste[elemento] = vista = (View)c.ItemTemplate.CreateContent();
					vista.Parent = c;
					vista.BindingContext = elemento;
				}
				Vista(vista, livello + 2);
			}
		}

		void Avviso(object avviso)
		{
			switch (avviso)
			{
				case AlertArguments a:
					Riga(0, "!! avviso: " + a.Title);
					Riga(1, a.Message);
					break;
				case ActionSheetArguments s:
					Riga(0, "!! scegli: " + s.Title);
					break;
				case PromptArguments p:
					Riga(0, "!! domanda: " + p.Title + " (scrivi la risposta)");
					Riga(1, p.Message);
					break;
			}
			var pulsanti = Pulsanti(avviso);
			for (int i = 0; i < pulsanti.Count; i++)
				Riga(1, "[" + (i + 1) + "] <" + pulsanti[i] + ">");
		}
	}
}
