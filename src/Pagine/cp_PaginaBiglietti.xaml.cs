/*
 * Lists the current user's tickets in sorted order, with a shadowed notice above the list when
 * there are none. When the page appears, anonymous logins are sent to a modal attract page.
 * Otherwise the page shows the tickets and clears the menu's ticket notice. Tapping a ticket that
 * is not expired opens a QR popup for it. Pull-to-refresh reloads the tickets from the current
 * user before showing them again.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Hangover.Abstract;
using Hangover.Celle;
using Hangover.Model;
using Hangover.Popup;
using Rg.Plugins.Popup.Extensions;
namespace Hangover.Pagine
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class cp_PaginaBiglietti : abstract_menuPage, Interface.ICaptureUser
	{
		public cp_PaginaBiglietti(Utente user)
		{
			InitializeComponent();
		}
		public override void onPageAppearing()
		{
			NavigationPage.SetHasNavigationBar(this, true);

			// Anonymous sessions stop here, so neither the list nor the menu's ticket notice is
			// touched.
			if (goRegistrazione())
			{
				return;
			}
			mostraBiglietti(App.getCorrente().biglietti);
			App.menu.azzeraAvvisoBiglietto();
		}
		public void aggiungiAvvisoPaginaVuota()
		{
			try
			{
				// Inserting only while there is at most one child keeps a single notice in place.
				if (stackPagina.Children.Count <= 1)
				{
					stackPagina.Children.Insert(0, Hangover.Factory.factory_Avvisi.Instance.generaAvvisoOmbra(AppResources.lbl_no_tickets, Color.White, Color.FromHex("#FF7F00")));
				}
			}
			catch (Exception)
			{
			}
		}
		public void disabilitaAvvisoPaginaVuota()
		{
			try
			{
				if (stackPagina.Children.Count > 1)
				{
					stackPagina.Children.RemoveAt(0);
				}
			}
			catch (Exception)
			{

			}
		}
		private void mostraBiglietti(List<Biglietto> biglietti)
		{
			if (biglietti.Count == 0)
			{
				listview_biglietti.ItemsSource = biglietti;
				aggiungiAvvisoPaginaVuota();
				return;
			}
			disabilitaAvvisoPaginaVuota();
			listview_biglietti.ItemTemplate = new DataTemplate(typeof(cella_Biglietto));
			// Binding an empty list first forces a rebind even when the same list object is passed
			// again.
			listview_biglietti.ItemsSource = new List<Biglietto>();
			// Sorts the given list in place using Biglietto's own ordering, which also reorders
			// the current user's stored list when it is passed from this page.
			biglietti.Sort();
			listview_biglietti.ItemsSource = biglietti;
		}
		async private void gestisciSelezione(object sender, ItemTappedEventArgs e)
		{
			Biglietto selezionnato = ((ListView)sender).SelectedItem as Biglietto;
			// Expired tickets and items that are not tickets open nothing.
			if (((ListView)sender).SelectedItem != null && selezionnato != null && !selezionnato.Scaduto)
			{
				await this.Navigation.PushPopupAsync(new p_QRBiglietto(selezionnato));
			}
		}
		async private void gestisciRefresh(object sender, EventArgs e)
		{
			// The notice is removed first, and mostraBiglietti adds it back if the refreshed list
			// is empty.
			disabilitaAvvisoPaginaVuota();
			listview_biglietti.IsRefreshing = true;
			await App.getCorrente().refreshBigliettiAsync();
			mostraBiglietti(App.getCorrente().biglietti);
			listview_biglietti.IsRefreshing = false;
		}
		public bool goRegistrazione()
		{
			if (App.isLoginAnonimo())
			{
				this.Navigation.PushModalAsync(new NavigationPage(new cp_AttractModePage())
				{
					BarBackgroundColor = Color.White,
					BarTextColor = Color.FromHex("#FF7F00"),
				});
				return true;
			}
			return false;
		}
	}
}
