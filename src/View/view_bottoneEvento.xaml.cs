/*
 * Builds one orange booking button and adds it to the stackPagina layout declared in the XAML. The
 * button's click handler sends anonymous users to the event page's registration step. Other users
 * get the ticket-selection page pushed with that same event page. disabilita and getTitolo both
 * act on this button.
 */
using System;
using Xamarin.Forms;
using Hangover.Model;
using Hangover.Pagine;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;

namespace Hangover.View
{
     public partial class view_bottoneEvento : ContentView
    {

        Button btn;
        cp_PaginaEvento _paginaEvento;
        public view_bottoneEvento(Evento evento, cp_PaginaEvento paginaEvento)
        {
            // This must run before generaBottoneAsync, because InitializeComponent creates
            // stackPagina, which the button is added to.
            InitializeComponent();
            _paginaEvento = paginaEvento;
            generaBottoneAsync(evento);
        }

        public void  disabilita()
        {
            btn.IsEnabled = false;

        }
        public string getTitolo()
        {
            return btn.Text;
        }
        /// <summary>
        /// There is no await in this method, so it finishes inside the constructor. That means btn
        /// is set before disabilita or getTitolo can be called.
        /// </summary>
        private async Task generaBottoneAsync(Evento evento)
        {
            btn = new Button
            {
                BackgroundColor = Color.FromHex("#FF7F00"),
                TextColor = Color.White,
                Text = AppResources.btn_book,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(20, 20, 20, 20),


            };

            if (App.isIosPlatform())
            {
                btn.FontSize = 20;
            }
            else
            {
                btn.FontSize = 16;
            }
              
          

            btn.Clicked += async (sender, e) =>
            {


                // The early return keeps anonymous users from also getting the ticket page pushed
                // after the registration redirect.
                if (App.isLoginAnonimo())
                {
                    _paginaEvento.goRegistrazione();
                    return;
                }


                await Navigation.PushAsync(new cp_paginaIngressiEvento(_paginaEvento));

            };


            stackPagina.Children.Add(btn);



        }
    }
}
