/*
 * Builds the views of a user's profile page. generaContatori returns a horizontal row of three
 * columns: the friend count at the start, an empty middle column, and the favourites count at the
 * end. Tapping either count pushes a list page onto the navigation of App.menu.CurrentPage.
 * generaStackEventi returns a heading plus a carousel already filled with the events the user
 * takes part in, and one shared instance built by the static constructor serves all callers.
 */
using System.Collections.Generic;
using Hangover.Model;
using Hangover.Pagine;
using Hangover.View;
using Xamarin.Forms;

namespace Hangover.Factory
{
    public class factory_ProfiloUtente
    {
        static readonly factory_ProfiloUtente instance;

        static factory_ProfiloUtente()
        {
            instance = new factory_ProfiloUtente();
        }

        public static factory_ProfiloUtente Instance
        {
            get { return instance; }
        }

        public StackLayout generaContatori(Utente user)
        {
            StackLayout LayoutContatori = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Padding = new Thickness(0),
                Spacing = 0
            };
            // The friend count shown comes from numeroAmici, while the page opened on tap lists
            // user.amici, so the number and the list are read from different members.
            Button BottoneAmici = new Button()
            {
                Text = user.numeroAmici.ToString(),
                TextColor = Color.Gray,
                FontSize = 16,
                BackgroundColor = Color.Transparent
            };
            // The handler captures user, so the list and the title are read when the button is
            // tapped, not when the row is built.
            BottoneAmici.Clicked += (sender, e) =>
            {
                App.menu.CurrentPage.Navigation.PushAsync(new cp_ListaUtenti(user.amici,
                    "Amici di " + user.getNomeCompleto));
            };
            Label LabelAmici = new Label()
            {
                Text = "Amici",
                TextColor = Color.LightGray
            };
            LayoutContatori.Children.Add(BottoneAmici);
            LayoutContatori.Children.Add(LabelAmici);
            // LayoutEventi gets no children, so it only fills the centre of the horizontal row
            // between the two counters.
            StackLayout LayoutEventi = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(0),
                Spacing = 0
            };
            StackLayout LayoutPreferiti = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Padding = new Thickness(0),
                Spacing = 0
            };
            // Unlike the friend count, this number and the page opened on tap both come from
            // user.preferiti.
            Button BottonePreferiti = new Button()
            {
                Text = user.preferiti.Count.ToString(),
                TextColor = Color.Gray,
                FontSize = 16,
                BackgroundColor = Color.Transparent
            };
            BottonePreferiti.Clicked += (sender, e) =>
            {
                App.menu.CurrentPage.Navigation.PushAsync(new cp_ListaLocali(user.preferiti,
                    "Preferiti di " + user.getNomeCompleto));
            };
            Label LabelPreferiti = new Label()
            {
                Text = "Preferiti",
                TextColor = Color.LightGray
            };
            LayoutPreferiti.Children.Add(BottonePreferiti);
            LayoutPreferiti.Children.Add(LabelPreferiti);
            StackLayout Risultato = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(15, 20, 15, 10)
            };
            // Child order sets the on-screen order from left to right. Each column's
            // HorizontalOptions (start, centre, end) then spreads the columns across the row.
            Risultato.Children.Add(LayoutContatori);
            Risultato.Children.Add(LayoutEventi);
            Risultato.Children.Add(LayoutPreferiti);
            return Risultato;
        }

        /// <summary>
        /// Returns the "Parteciperà a" heading followed by the carousel of events the user takes
        /// part in; callers add the views in the order of this list.
        /// </summary>
        public List<Xamarin.Forms.View> generaStackEventi(Utente user)
        {
            List<Evento> EventiPartecipante = user.getEventiPartecipante();
            view_LoadingCarousel LayoutVistoPrima = new view_LoadingCarousel();
            // The carousel is filled here, at build time, so it shows the events as they are when
            // generaStackEventi is called.
            LayoutVistoPrima.aggiornaCarousel(EventiPartecipante);

            return new List<Xamarin.Forms.View>() {factory_carousel.Instance.generaStackLabel("Parteciperà a", "i"), LayoutVistoPrima};
        }
    }
}
