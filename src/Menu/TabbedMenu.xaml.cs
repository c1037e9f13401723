/*
 * Builds the app's main tab menu for a given user and registers it and the user on App so that
 * other code can reach them. The constructor creates five navigation tabs in a fixed order:
 * events, search, tickets, news and profile. The badge and profile methods find tabs by their
 * position in pagine. setNotificaPagina puts a red badge on the tab whose top page has the same
 * runtime type name as the page it is given. paginaSelezionata asks the newly chosen tab's top
 * page to refresh itself.
 */
using System;
using System.Collections.Generic;
using Plugin.Badge.Abstractions;
using Hangover.Model;
using Hangover.Pagine;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace Hangover.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabbedMenu : cp_TPNascondibile
    {
        /// <summary>
        /// Tabs in display order; the badge methods use indexes 2 (tickets) and 3 (news), and
        /// mostraProfilo uses index 4 (profile).
        /// </summary>
        private List<NavigationPage> pagine = new List<NavigationPage>();

        public static Locale localeAdiacente;

        public TabbedMenu(Utente utente)
        {
            InitializeComponent();
            // The badge methods reach setNotificaPagina through App.menu, so they act on whichever
            // menu was built last.
            App.menu = this;
            App.corrente = utente;
            generaMenu(utente);
            // On Android, places the tab bar at the bottom and stops swiping between tabs.
            Xamarin.Forms.PlatformConfiguration.AndroidSpecific.TabbedPage.SetToolbarPlacement(On<Android>(), ToolbarPlacement.Bottom);
            Xamarin.Forms.PlatformConfiguration.AndroidSpecific.TabbedPage.SetIsSwipePagingEnabled(On<Android>(), false);
            // Subscribed only after the tabs are added, so tab changes made while building the
            // menu do not reach paginaSelezionata.
            CurrentPageChanged += paginaSelezionata;
        }

        public void nascondiTabBar()
        {
            IsHidden = true;
        }

        public void mostraTabBar()
        {
            IsHidden = false;
        }

        public void mostraAvvisoBiglietto()
        {
            // Passes the top page of the tickets tab; setNotificaPagina then picks the first tab
            // whose top page has that same type name.
            App.menu.setNotificaPagina(pagine[2].CurrentPage as ContentPage, "1");
        }

        public void azzeraAvvisoBiglietto()
        {
            App.menu.setNotificaPagina(pagine[2].CurrentPage as ContentPage, "");
        }

        public void mostraAvvisoNotizie()
        {
            App.menu.setNotificaPagina(pagine[3].CurrentPage as ContentPage, "1");
        }

        public void azzeraAvvisoNotizie()
        {
            App.menu.setNotificaPagina(pagine[3].CurrentPage as ContentPage, "");
        }

        public void mostraProfilo()
        {
            try
            {
                // Any exception from the selection is swallowed, so the call never throws.
                SelectedItem = pagine[4];
            }
            catch (Exception) { }
        }

        public bool setNotificaPagina(ContentPage page, object value)
        {

            foreach (NavigationPage navPage in pagine)
            {
                // Compares by type name, not by instance: with no pages pushed, passing the news
                // tab's cp_Notizie matches tab 3 only.
                if (navPage.CurrentPage.GetType().Name.Equals(page.GetType().Name))
                {
                    navPage.SetValue(TabBadge.BadgeColorProperty, Color.Red);
                    navPage.SetValue(TabBadge.BadgeTextProperty, value.ToString());
                    return true;
                }
            }
            // Reached when no tab's top page has that type name, and then no badge changes.
            return false;
        }

        private void paginaSelezionata(object sender, EventArgs e)
        {
            // Every child is a NavigationPage, so the cast holds; its CurrentPage is the top of
            // that tab's stack.
            Page currentPage = (CurrentPage as NavigationPage).CurrentPage;

            // A page pushed on top of a tab's root matches no case, so nothing is refreshed.
            switch (currentPage.GetType().Name)
            {
                case "cp_EventView":
                    ((cp_EventView)currentPage).onPageAppearing();
                    break;

                case "cp_Cerca":
                    ((cp_Cerca)currentPage).onPageAppearing();
                    break;

                case "cp_Notizie":
                    ((cp_Notizie)currentPage).onPageAppearing();
                    break;

                case "cp_PaginaBiglietti":
                    ((cp_PaginaBiglietti)currentPage).onPageAppearing();
                    break;

                case "cp_ProfiloUtente":
                    ((cp_ProfiloUtente)currentPage).onPageAppearing();
                    break;
            }
        }

        /// <summary>
        /// Generates the menu.
        /// Chiamata al costruttore del TabbedMenu
        /// </summary>
        private void generaMenu(Utente utente)
        {
            // The order of this list sets the tab indexes the other methods use.
            pagine = new List<NavigationPage>
            {
                new NavigationPage (new cp_EventView())
                {
                    Icon = "Eventi.png",
                    Title = AppResources.lbl_menu_events,
                    BarBackgroundColor = Color.White,
                    BarTextColor = Color.FromHex("#FF7F00"),
                }
                ,

                new NavigationPage (new cp_Cerca())
                {
                    Icon = "Search.png",
                    Title = AppResources.lbl_menu_search,
                    BarBackgroundColor = Color.White,
                    BarTextColor = Color.FromHex("#FF7F00")
                }
                ,
                new NavigationPage (new cp_PaginaBiglietti(utente))
                {
                    Icon = "Pr.png",
                    Title = AppResources.lbl_menu_tickets,
                    BarBackgroundColor = Color.White,
                    BarTextColor = Color.FromHex("#FF7F00")
                }
                ,
                new NavigationPage (new cp_Notizie(utente))
                {
                    Icon = "Notizie.png",
                    Title = AppResources.lbl_menu_news,
                    BarBackgroundColor = Color.White,
                    BarTextColor = Color.FromHex("#FF7F00")
                }
                ,
                new NavigationPage (new cp_ProfiloUtente())
                {
                    Icon = "ic_action_account_circle.png",
                    Title = AppResources.lbl_menu_profile,
                    BarBackgroundColor = Color.White,
                    BarTextColor = Color.FromHex("#FF7F00")
                },
            };

            // Must run after pagine is replaced, because it adds the tabs from that list.
            aggiungiPagineMenu();
        }

        private void aggiungiPagineMenu()
        {
            foreach (NavigationPage pagina in pagine)
            {
                // Tabs show in the order they are added.
                Children.Add(pagina);
            }
        }
    }
}
