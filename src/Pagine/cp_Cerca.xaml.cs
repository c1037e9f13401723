/*
 * Searches events and lists them, split by a segmented control into upcoming and past ones. A
 * search or pull-to-refresh calls ricercaEventi, which stores the current date in oggi and the
 * results in eventi; the listing and filter methods all read these two static fields. The active
 * segment picks which enabled events are shown, and refreshLista passes them through the
 * advertising system before binding them to the list. A filter popup receives the current
 * segment's events and returns its selection through gestisciSelezioneFiltri. An empty search
 * shows a notice view in the page stack, and tapping an item opens its event page.
 */
using Hangover.Abstract;
using Hangover.Celle;
using Hangover.Comparatori;
using Hangover.Model;
using Hangover.Pubblicita;
using static Hangover.Pubblicita.SistemaPubblicitario;
using Hangover.Sistema;
using Hangover.View;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Hangover.Popup;
using System.Threading.Tasks;
using Hangover.PersistanceStorage;
using Rg.Plugins.Popup.Extensions;

namespace Hangover.Pagine {
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class cp_Cerca : abstract_menuPage {

		/// <summary>
		/// Reference date passed to isFinito, so it is meaningful only after ricercaEventi has run.
		/// </summary>
		public static long oggi;
		public static readonly String EVENTI = "events";
		public static readonly String LOCALI = "clubs";
		public static readonly String UTENTI = "users";
		/// <summary>
		/// Static, so the last search result is shared by every instance of this page.
		/// </summary>
		public static List<Evento> eventi = new List<Evento>();
		view_segnalazioneEvento segnalazioneEvento;

		public cp_Cerca ()
		{
			InitializeComponent ();
			impostaInterfaccia();

		}

		public List<Evento> getEventiPassati()
		{
			// Keeps enabled events that isFinito reports as over at oggi, ordered by the reverse
			// of comparatore_EventiDataInizio.
			List<Evento> eventiProgramma = eventi.FindAll(delegate (Evento evento){
				return evento.isFinito(oggi) && evento.Abilitato;
			}).ToList();

			if(eventiProgramma==null)
				return new List<Evento>();

			eventiProgramma.Sort(new comparatore_EventiDataInizio());
			eventiProgramma.Reverse();

			return eventiProgramma;
		}

		public List<Evento> getEventiProgramma()
		{
			// Complement of getEventiPassati: enabled events not yet finished at oggi.
			List<Evento> eventiProgramma = eventi.FindAll(delegate (Evento evento){
				return !evento.isFinito(oggi) && evento.Abilitato;
			}).ToList();

			if(eventiProgramma==null)
				return new List<Evento>();

			eventiProgramma.Sort(new comparatore_EventiDataInizio());
			eventiProgramma.Reverse();

			return eventiProgramma;
		}

		public async Task ricercaEventi(String cercato){			
			oggi=await Sistema.Sistema.Instance.getDataAsync();
			// The date is fetched first so the filters below use the same oggi as this result set.
			eventi = (await PersistanceStorage.PersistanceStorage.Instance.ricercaAsync(cercato, EVENTI)).getEventiTrovati();
			refreshLista(gestisciSelezioneEventi(SegControlPF.SelectedSegment));
		}

		private void impostaInterfaccia()
		{
			if(Device.RuntimePlatform == Device.Android){
				search_bar.TextColor=Color.FromHex("#FF7F00");

			}	
		}

		private void rimuoviViewSegnalazione(){
			if(segnalazioneEvento == null)
				return;
			
			// Index 1 is where aggiungiViewSegnalazione inserts the view; the null field keeps
			// insert and removal paired.
			stack_pagina.Children.RemoveAt(1);
			segnalazioneEvento = null;
		}	

		private void aggiungiViewSegnalazione(){
			if(segnalazioneEvento != null)
				return;

			segnalazioneEvento=new view_segnalazioneEvento();
			stack_pagina.Children.Insert(1,segnalazioneEvento);
		}			

		private async void gestisciSelezioneFiltri(Object sender, EventArgs a){
			// The filter popup sends the selected list as the sender, so any other sender is
			// ignored.
			List<Evento> eventiFiltrati=sender as List<Evento>;
			if(eventiFiltrati==null)
				return;	
			

			listview_oggetti.IsRefreshing=true;

			// An empty selection only shows a warning and leaves the current list unchanged.
			if(eventiFiltrati.Count==0){
				await this.Navigation.PushPopupAsync(new p_Warning(AppResources.lbl_no_search_results));
				listview_oggetti.IsRefreshing=false;
				return;
			}

			listview_oggetti.IsRefreshing=false;

			eventiFiltrati.Sort(new comparatore_EventiDataInizio());
			eventiFiltrati.Reverse();
			refreshLista(eventiFiltrati);
		}

		private async void gestiscirefresh(Object sender, EventArgs e){
			listview_oggetti.IsRefreshing=true;
			var item=search_bar.Text;
			await ricercaEventi(item);	
			listview_oggetti.IsRefreshing=false;
		}

		private void gestisciApplicazioneFiltri(Object sender, EventArgs e){
			List<Evento> eventiDaFiltrare=eventi;

			// Segment 0 is upcoming events and any other index is past events, matching
			// gestisciSelezioneEventi.
			if(SegControlPF.SelectedSegment==0)
				eventiDaFiltrare=eventi.FindAll(delegate (Evento evento){
					return !evento.isFinito(oggi) && evento.Abilitato;
				}).ToList();
			else
				eventiDaFiltrare = eventi.FindAll(delegate (Evento evento){
					return evento.isFinito(oggi) && evento.Abilitato;
				}).ToList();
			
			
			var page=new p_Filtri(eventiDaFiltrare);
			page.filterSelected+=gestisciSelezioneFiltri;
			this.Navigation.PushPopupAsync(page);
		}

		private void gestisciTipoEventi(object sender, SegmentedControl.FormsPlugin.Abstractions.ValueChangedEventArgs e){
			SegmentedControl.FormsPlugin.Abstractions.SegmentedControl seg=(SegmentedControl.FormsPlugin.Abstractions.SegmentedControl)sender;

			// Reacts only when the sender is the control named SegControlPF.
			if(seg.Equals(this.FindByName<SegmentedControl.FormsPlugin.Abstractions.SegmentedControl>("SegControlPF"))){

					refreshLista(gestisciSelezioneEventi(seg.SelectedSegment));
			}
		}

		private async void gestisciSelezioneLista(Object sender, SelectedItemChangedEventArgs e){
			var lista=(ListView)sender;
			if(e.SelectedItem==null)
				return;
			
			var ep=lista.SelectedItem as EventoPubblicitario;
			// Only wrapped items that carry an event open a page; other rows are ignored.
			if(ep!=null && ep.evento != null){
				await this.Navigation.PushAsync(new cp_PaginaEvento(ep.evento));
			}

			// Clearing the selection fires this handler again with a null SelectedItem, which the
			// check above ends early.
			lista.SelectedItem=null;
		}

		private async void gestisciRicerca(Object sender, EventArgs e){
			rimuoviViewSegnalazione();

			var item=((SearchBar)sender).Text;

			listview_oggetti.IsRefreshing=true;
			// Search text can be null when the bar is empty; it is passed on as is.
			await this.ricercaEventi(item);

			var listaEventi=gestisciSelezioneEventi(SegControlPF.SelectedSegment);

			if(listaEventi.Count==0)
				aggiungiViewSegnalazione();			
			
			listview_oggetti.IsRefreshing=false;
			refreshLista(listaEventi);
		}

		private List<Evento> gestisciSelezioneEventi(int index){
			List<Evento> eventiInLista=new List<Evento>();

			if (index == 0)
				eventiInLista=this.getEventiProgramma();
			else{
				eventiInLista=this.getEventiPassati();
				// Past events arrive already reversed, so this second reverse leaves them in the
				// comparator's own order, while upcoming events keep the reversed order.
				eventiInLista.Reverse();
			}

			return eventiInLista;
		}

		public void refreshLista(List<Evento> eventi){

			// If aggiungiPubblicita returns something other than a List<EventoPubblicitario>, the
			// cast gives null and the list is bound to null.
			var lista= SistemaPubblicitario.Instance.aggiungiPubblicita(eventi) as List<EventoPubblicitario>;

			this.listview_oggetti.ItemTemplate=new Xamarin.Forms.DataTemplate(typeof(cella_Evento_new));
			this.listview_oggetti.ItemsSource= new List<EventoPubblicitario>();
			this.listview_oggetti.ItemsSource = lista;
		}
	}
}
