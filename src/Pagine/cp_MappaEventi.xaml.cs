using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Hangover.View;
using Hangover.Model;
using Rg.Plugins.Popup.Extensions;
using Hangover.Popup;
using Hangover.Factory;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Hangover.Pagine
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class cp_MappaEventi : ContentPage
	{
		private CarouselView carousel_eventi;

		/// <summary>
		/// Pins are rebuilt from the full event list on every read.
		/// </summary>
		public List<view_PinHangover> pins
		{
			get
			{
				List<view_PinHangover> pins = new List<view_PinHangover>();
				foreach (Evento evento in eventi)
				{
					pins.Add(evento.getPin());
				}
				return pins;
			}
        }
		/// <summary>
		/// Lsita dei eventi per la mappa.
		/// </summary>
        private List<Evento> eventi = new List<Evento>();

        public cp_MappaEventi(List<Evento> eventi)
		{
			//Salva la lista di eventi.
			this.eventi = eventi;
			InitializeComponent();
			// Not awaited, so the constructor goes on while the position is being fetched, and the
			// map centres on the user later.
			mostraUtenteSuMappa();
			creaCarouselEventi(this.eventi);
			//Dà alla mappa di fare riferimento a questa pagina.
			mappa.page = this;
			//Aggiorna i pin sulla mappa.
			mappa.aggiornaMappa(pins);
			ToolbarItems.Add(new ToolbarItem { Text = "☰", Command = new Command(apriFiltriAsync) });
			// Filters open at once when the page is built, and the toolbar button can open them
			// again.
			apriFiltriAsync();
        }

        protected override void OnAppearing()
        {
			base.OnAppearing();
			//Nasconde la tabbar.
			App.menu.nascondiTabBar();
        }

        /// <summary>
        /// Apre il popup dei filtri
        /// </summary>
        private async void apriFiltriAsync()
		{
			p_Filtri p_filtri = new p_Filtri(eventi);
			p_filtri.filterSelected += gestisciSelezioneFiltri;
			await Navigation.PushPopupAsync(p_filtri);
		}
        /// <summary>
        /// Aggiorna i eventi nel carousel.
        /// </summary>
        public void aggiornaCarouselEventi(List<Evento> eventi)
		{
			// An empty filter result only shows a warning, and the carousel from before stays on
			// screen.
			if (eventi.Count == 0)
			{
				Navigation.PushPopupAsync(new p_Warning(AppResources.lbl_no_search_results));
				return;
			}
			creaCarouselEventi(eventi);
			mappa.aggiornaMappa(eventi.ConvertAll(evento => evento.getPin()));
		}
		/// <summary>
		/// Mostra l'area relativa dell'evento passato
		/// </summary>
		/// <param name="evento"></param>
		public void mostraEventoCarousel(Evento evento)
		{
			//Trova la posizione dell'evento nella lista.
			int position = (carousel_eventi.ItemsSource as List<Evento>).IndexOf(evento);
			//Se non è -1.
			if (position != -1)
			{
				carousel_eventi.Position = position;
			}
		}
        #region Creazione Carousel eventi

        /// <summary>
        /// Crea le block dell'area scrollabile degli eventi.
        /// </summary>
        /// <param name="daMostrare"></param>
        private void creaCarouselEventi(List<Evento> daMostrare)
		{
			// A new carousel is built on every update instead of changing the items of the old
			// one.
			CarouselView carousel = factory_carousel.Instance.generaCarouselView<Evento>(daMostrare);
			carousel.BackgroundColor = Color.Transparent;
			carousel.CurrentItemChanged += (sender, e) =>
			{
				//Se l'oggetto visualizzato è null.
				if (((CarouselView)sender).CurrentItem == null)
				{
					// CurrentItem can be null, for example while the carousel has no items, so the
					// map is left where it is.
					return;
				}
				//Riprende l'evento.
				Evento evento = ((CarouselView)sender).CurrentItem as Evento;
				//Sposta il centro della mappa su evento.
				mappa.centraMappa(evento.latitude, evento.longitude);
			};
			TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
			tapGestureRecognizer.Tapped += async (sender, e) =>
			{
				//Prende l'evento dalla pressione.
				Evento evento = (sender as CarouselView).CurrentItem as Evento;
				// A tap with no current item does nothing.
				if (evento != null)
					await Navigation.PushAsync(new cp_PaginaEvento(evento));
			};
			carousel.GestureRecognizers.Add(tapGestureRecognizer);
			Grid.SetColumnSpan(carousel, 3);
			// Row 2 is the row sized by eventCarouselHeight, and the carousel spans all three
			// columns there.
			Grid.SetRow(carousel, 2);
			//Controlla se gli elementi del carousel siano solo due.
			if (stack_pagina.Children.Count == 2)
			{
				//Non ci sono altri carousel.
				//Imposta il carousel sulla pagina.
				carousel_eventi = carousel;
				// On the first build the grid holds only the map and the locate-button frame, so
				// there is no earlier carousel to remove and the new one is simply added.
				this.stack_pagina.Children.Add(carousel);
				return;
			}
			//Rimuove il carousel.
			stack_pagina.Children.Remove(carousel_eventi);
			//Imposta il carousel sulla pagina.
			carousel_eventi = carousel;
			// On later builds the previous carousel is removed first, so the grid always holds
			// exactly one carousel.
			this.stack_pagina.Children.Add(carousel_eventi);
		}
		#endregion
		/// <summary>
		/// Metodo per mostrare la posizione dell'utente sulla mappa.
		/// </summary>
		private async Task mostraUtenteSuMappa()
		{
			//Se la posizione è nulla.
			if (App.getCorrente().posizione == null)
				//Prova a prenderla.
				await App.getCorrente().getPosizioneAsync();

			//Muove il centro della mappa alla posizione dell'utente.
			mappa.centraMappa(App.getCorrente().posizione.Latitude, App.getCorrente().posizione.Longitude);
		}
        #region Controlli pulsanti

        /// <summary>
        /// L'utente vuole sapere dove è adesso.
        /// </summary>
        private async void gestisciSelezionLocalizzazione(object sender, EventArgs e)
		{
			await mostraUtenteSuMappa();
		}
		/// <summary>
		/// Servirà a leggere le scelte dell'utente nei filtri.
		/// </summary>
		private void gestisciSelezioneFiltri(object sender, EventArgs e)
		{
			// The popup passes the filtered list as the sender, so the sender must be a
			// List<Evento> and not null, or Count fails.
			List<Evento> daMostrare = sender as List<Evento>;
			aggiornaCarouselEventi(daMostrare);
		}
		#endregion
	}
}
