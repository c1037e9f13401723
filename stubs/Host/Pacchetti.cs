// Phone stand-in: how the phone shows and operates the views of the replaced packages (segmented
// control, map with pins, QR code) and the tab bar that the app can hide; and the notification that
// the phone receives from outside.
using System;
using System.Collections.Generic;
using System.Linq;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using ZXing.Net.Mobile.Forms;

namespace Host
{
	public partial class Telefono
	{
		bool VistaDiAltri(Xamarin.Forms.View v, int livello, Action<string> tocco)
		{
			switch (v)
			{
				case SegmentedControl.FormsPlugin.Abstractions.SegmentedControl s:
					var voci = s.Children.Select(o => o.Text).ToList();
					Riga(livello, "segmenti " + string.Join(" | ", voci.Select((x, i) => (i + 1) + " " + (i == s.SelectedSegment ? "*" + x + "*" : x))), Abilitato(s, x => s.SelectedSegment = Indice(x, voci)));
					return true;
				case Map m:
					Riga(livello, "mappa" + (m.VisibleRegion == null ? "" : " centro " + m.VisibleRegion.Center.Latitude.ToString("0.####") + ", " + m.VisibleRegion.Center.Longitude.ToString("0.####")), tocco);
					foreach (var pin in m.Pins.ToList())
						Riga(livello + 1, "pin " + pin.Label + (string.IsNullOrEmpty(pin.Address) ? "" : " - " + pin.Address), _ => pin.SendMarkerClick());
					return true;
				case ZXingBarcodeImageView qr:
					Riga(livello, "codice " + qr.BarcodeFormat + " \"" + qr.BarcodeValue + "\"" + (qr.Matrice == null ? "" : " " + qr.Matrice.Width + "x" + qr.Matrice.Height), tocco);
					return true;
			}
			return false;
		}

		static bool SchedeVisibili(TabbedPage t) => !(t is Hangover.Pagine.cp_TPNascondibile n && n.IsHidden);

		// A push notification arriving: "tipo [id] titolo | testo", tipo evento, locale, utente
		// (with the id of what it refers to) or messaggio; shown as the app's p_Notifica popup.
		async void Notifica(string comando)
		{
			var parti = comando.Split(' ', 2);
			string tipo = parti[0], id = null, resto = parti.Length > 1 ? parti[1] : "";
			if (tipo != "messaggio")
			{
				parti = resto.Split(' ', 2);
				id = parti[0];
				resto = parti.Length > 1 ? parti[1] : "";
			}
			parti = resto.Split('|', 2);
			var notifica = new Hangover.Model.Notifica { tipo = tipo, titolo = parti[0].Trim(), testo = parti.Length > 1 ? parti[1].Trim() : "" };
			var archivio = Hangover.PersistanceStorage.PersistanceStorage.Instance;
			var ids = new List<string> { id };
			switch (tipo)
			{
				case "evento":
					notifica.obj_associato = (await archivio.getEventiFromIdAsync(ids)).getEventi().FirstOrDefault();
					break;
				case "locale":
					notifica.obj_associato = (await archivio.getLocaliFromIDAsync(ids)).getLocali().FirstOrDefault();
					break;
				case "utente":
					notifica.obj_associato = (await archivio.getUtentiFromIdAsync(ids)).getUtenti().FirstOrDefault();
					break;
			}
			await PopupNavigation.Instance.PushAsync(new Hangover.Popup.p_Notifica(notifica));
		}
	}
}
