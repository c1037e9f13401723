/*
 * Shows the current user's news in a list, with a shadowed notice placed above the list when there
 * is no news. Tapping an item pushes the page that the item builds. Pull-to-refresh reloads the
 * news from the current user and then repopulates the list. Anonymous logins skip filling the list
 * in the constructor, and are sent to a modal attract page each time the page appears.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Hangover.Abstract;
using Hangover.Interface;
using Hangover.Model;
using Hangover.Factory;
using Hangover.Celle;
using Hangover.PersistanceStorage;
namespace Hangover.Pagine
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class cp_Notizie : abstract_menuPage, ICaptureUser
	{
		/// <summary>
		/// Name of the visit event, recorded once per construction and only for logged-in users.
		/// </summary>
		public string EVENTNAME = "notizieVisitate";
		public cp_Notizie (Utente user)
		{
			InitializeComponent ();
			// Anonymous sessions return before the list is filled or the visit event is logged,
			// and onPageAppearing then redirects them.
			if (App.isLoginAnonimo())
			{
				return;
			}
			inizializzaInterfaccia();
			PersistanceStorage.PersistanceStorage.Instance.generaEvento(EVENTNAME,new Dictionary<string,string>(){{"userID",App.getCorrente().ID},{"date",Sistema.Sistema.Instance.getData().ToString()}});
		}

		public override void onPageAppearing()
		{
			NavigationPage.SetHasNavigationBar(this, true);
			goRegistrazione();
		}
		public void aggiungiAvvisoPaginaVuota()
		{

			try
			{
				// The notice goes in at index 0 only while the stack holds at most one child, so
				// repeated calls add it just once.
				if (stackPagina.Children.Count <= 1)
				{
					stackPagina.Children.Insert(0, factory_Avvisi.Instance.generaAvvisoOmbra(AppResources.lbl_no_news, Color.White, Color.FromHex("#FF7F00")));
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
				// Removes child 0 only when there is more than one child, so a stack holding one
				// child is left untouched.
				if (stackPagina.Children.Count > 1)
				{
					stackPagina.Children.RemoveAt(0);
				}
			}
			catch (Exception)
			{

			}

		}
		private void inizializzaInterfaccia()
		{
			popolaLista(App.getCorrente().notizie);
		}

		private void popolaLista(List<Notizia> input)
		{
			if (input.Count == 0)
			{
				listview_notizie.ItemsSource = input;
				aggiungiAvvisoPaginaVuota();
				return;
			}
			disabilitaAvvisoPaginaVuota();
			listview_notizie.ItemTemplate = new DataTemplate(typeof(cella_Notizia));
			// Binding an empty list first makes the ListView rebind even when input is the same
			// list object it already shows.
			listview_notizie.ItemsSource = new List<Notizia>();
			listview_notizie.ItemsSource = input; 
			listview_notizie.HasUnevenRows = true;
		}

		async private void gestisciselezione(object sender, ItemTappedEventArgs e)
		{
			ListView lista = (ListView)sender;
			if (lista.SelectedItem != null)
			{
				Notizia notizia = (Notizia)lista.SelectedItem;
				var pagina = notizia.generaPaginaNotizia();
				if (pagina != null)
				{
					await this.Navigation.PushAsync(pagina);
				}

				else {
					// A news item that builds no page shows the no-news message instead.
					await App.mostraErrore(AppResources.lbl_no_news);
				}
				// Clearing the selection lets the same item be tapped and opened again.
				lista.SelectedItem = null;
			}
		}
		async private void gestiscirefresh(object sender, EventArgs e)
		{
			listview_notizie.IsRefreshing = true;
			await App.getCorrente().refeshNotizieAsync();
			// An empty refreshed list empties the list and shows the notice.
			popolaLista(App.getCorrente().notizie);
			listview_notizie.IsRefreshing = false;
		}
		public bool goRegistrazione()
		{
			if (App.isLoginAnonimo())
			{
				// The modal push is not awaited, so the method returns true at once.
				this.Navigation.PushModalAsync(new NavigationPage(new cp_AttractModePage())
				{
					BarBackgroundColor = Color.White,
					BarTextColor = Color.FromHex("#FF7F00")
				});
				return true;
			}
			return false;
		}
	}
}
