/*
 * Builds the parts of an event page: the price block, the reviews section, the description, three
 * kinds of user list and a venue map with a navigation button. Each method reads its data from the
 * Evento, or from the cp_PaginaEvento passed in, and returns newly created views.
 * getStackPrezzoNewAsync reads the server time through Sistema and wraps the output of
 * getStackPrezzoOldAsync, adding a label that shows how long the price stays valid. The user lists
 * share generaStackMaschioFemmina for their gender counts and share one tap handler, which opens
 * either the current user's profile or another user's. stackBottone keeps a reference to a list's
 * action button.
 */
using System;
using System.Collections.Generic;

using Plugin.Badge.Abstractions;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

using Hangover.Celle;
using Hangover.Model;
using Hangover.Popup;
using Hangover.View;
using Hangover.Sistema; 
using Hangover.Converter; 
using Hangover.Pagine;  
using System.Threading.Tasks;

namespace Hangover.Factory
{ 
    public class factory_paginaEvento
    {
        /// <summary>
        /// Selects which list generaListaUtenti builds: the booking list, the purchasers or the
        /// participants.
        /// </summary>
        public enum tipoLista
        {
            lista,
            acquistati,
            partecipanti
        }
        /// <summary>
        /// setButton both stores the button and appends it as a child. Calling it twice adds two
        /// buttons, but getButton returns only the last one.
        /// </summary>
        public class stackBottone : StackLayout
        {
            private Button bottone;

            public void setButton(Button bottone)
            {
                this.bottone = bottone;
                this.Children.Add(bottone);
            }
            public Button getButton()
            {
                return bottone;
            }
        }

        /// <summary>
        /// The constructor is public, so other instances can still be created. The class keeps no
        /// per-instance state.
        /// </summary>
        private static readonly factory_paginaEvento instance = new factory_paginaEvento();
        public static factory_paginaEvento Instance { get { return instance; } }
        public factory_paginaEvento()
        { }

        /// <summary>
        /// Contains no await, so it runs synchronously and returns an already completed task. A
        /// price of exactly 0 gives the "free" label. Any other value gives "&lt;price&gt; Euro",
        /// formatted with the current culture, so 12.5 may show as "12,5 Euro".
        /// </summary>
        public async Task<StackLayout> getStackPrezzoOldAsync(double prezzo)
        {
            var stack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0,20,0,20),
                Spacing = 15
            };
            if(prezzo == 0)
            {
                var label = new Label
                {
                    Text = AppResources.lbl_free,
                    TextColor = Color.Gray,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Margin = new Thickness(0,20,0,20)
                };
                stack.Children.Add(label);
                return stack;
            }
            else
            {
                // Text is built with prezzo.ToString(), so any decimal places print as they are,
                // with no rounding or fixed currency format.
                var labelPrezzo = new Label
                {
                    Text = prezzo.ToString() + " Euro",
                    TextColor = Color.Gray,
                    FontSize = 20,  
                    HorizontalTextAlignment = TextAlignment.Center
                };
                stack.Children.Add(labelPrezzo);
              
                return stack;
            }
        }

        /// <summary>
        /// A null price gives only the error label. Otherwise the price is shown, followed by a
        /// countdown when the price is not a single price.
        /// </summary>
        public async Task<StackLayout> getStackPrezzoNewAsync(PrezzoEvento prezzo)
        {
            var stack = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            if(prezzo == null)
            {
                var label = new Label
                {
                    TextColor = Color.LightGray,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Text = AppResources.lbl_price_error
                };
                stack.Children.Add(label);
                return stack;
            }

            // The countdown starts from the server's Unix timestamp, not from the device clock.
            var nowServer = converter_DateTime.UnixTimeStampToDateTime(await Sistema.Sistema.Instance.getDataAsync());
            // Validity is taken from the current user's own window, as getPrezzo picks the price:
            // only "Maschio" gets the male one.
            var nowPrezzo = converter_DateTime.UnixTimeStampToDateTime(App.getCorrente().Sesso == "Maschio" ? prezzo.fineValiditaMaschio : prezzo.fineValiditaFemmina);
            // The label formats each part of distanza to two digits. For example, 1 day, 3 hours
            // and 5 minutes prints as "01 gio, 03 ore, 05 minuti".
            var distanza = converter_DateTime.DeterminePreciseHours(nowServer, nowPrezzo);

            // The chosen price goes through getStackPrezzoOldAsync, so a price of 0 shows as the
            // "free" label inside this stack.
            stack.Children.Add(await getStackPrezzoOldAsync(prezzo.getPrezzo(App.getCorrente())));
            
            // distanza is computed even when it is not shown. The countdown appears only for
            // events whose price is not a single price.
            if (!prezzo.isUnicoPrezzo())
            {
                var labelRimanenti = new Label
                {
                    TextColor = Color.LightGray,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Text = AppResources.lbl_price_validity + string.Format("{0:D2} gio, {1:D2} ore, {2:D2} minuti", distanza.Days, distanza.Hours, distanza.Minutes)
                };
                stack.Children.Add(labelRimanenti);
            }

            return stack;
        }

        /// <summary>
        /// The button's text and its enabled state both come from getTestoButtoneRecensione, which
        /// is called once for each.
        /// </summary>
        public StackLayout getStackRecensioni(cp_PaginaEvento pagina)
        {
            var stackPrincipale = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            var writeReview = new Button
            {
                BackgroundColor = Color.White,
                TextColor = Color.FromHex("#FF7F00"),
                BorderColor = Color.FromHex("#FF7F00"),
                BorderWidth = 1,
                BorderRadius = 5,
                Text = pagina.getEvento().getTestoButtoneRecensione(App.getCorrente()).buttonText,
                IsEnabled = pagina.getEvento().getTestoButtoneRecensione(App.getCorrente()).canWriteReview,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(20, 20, 20, 20)
            };

            // Anonymous users are sent to registration. Every other click creates a new popup and
            // subscribes the page's gestisciNuovaRecensione to its reviewCreated event.
            writeReview.Clicked += async (sender, e) =>
            {
                if (App.isLoginAnonimo())
                {
                    pagina.goRegistrazione();
                }
                else
                {
                    var popup = new p_Recensione(pagina.getEvento());
                    popup.reviewCreated += pagina.gestisciNuovaRecensione;
                    await App.mainPage.Navigation.PushPopupAsync(popup, true);
                }
            };

            // With no reviews, the notice is placed above the button. With reviews, the button is
            // placed above the list.
            if(pagina.getEvento().recensioni.Count == 0)
            {
                var noReview = factory_Avvisi.Instance.generaAvviso(AppResources.lbl_no_reviews, Color.White);
                stackPrincipale.Children.Add(noReview);
                stackPrincipale.Children.Add(writeReview);
                return stackPrincipale;
            }

            // Sorts the event's own list in place with the default comparer for its elements. The
            // same list then becomes the ItemsSource.
            pagina.getEvento().recensioni.Sort();

            var listaRecensioni = new view_Lista
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ItemTemplate = new DataTemplate(typeof(cella_recensione)),
                ItemsSource = pagina.getEvento().recensioni,
                HasUnevenRows = true,
            };

            stackPrincipale.Children.Add(writeReview);
            stackPrincipale.Children.Add(listaRecensioni);
            return stackPrincipale;
        }

        /// <summary>
        /// A disabled Editor shows the full description as text the user cannot edit.
        /// </summary>
        public StackLayout generaInformazioni(Evento evento)
        {
            var stack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
            };
            stack.Children.Add(new Editor()
            {
                TextColor = Color.FromHex("#FF7F00"),
                IsEnabled = false,
                Text = evento.getDescrizioneCompleta,
                Margin = new Thickness(0, 10, 0, 0),
            });

            return stack;
        }

        public StackLayout generaListaUtenti(cp_PaginaEvento pagina, tipoLista tipo  )
        {
            var lista = new view_Lista
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ItemTemplate = new DataTemplate(typeof(cella_Utente)),
                HasUnevenRows = true
            };

            // Reads the tapped user from the ListView's SelectedItem. Equals against
            // App.getCorrente() decides between the menu's own-profile view and pushing
            // cp_ProfiloAltroUtente.
            lista.ItemTapped += (sender, e) =>
            {
                var tappedUser = (sender as ListView).SelectedItem as Hangover.Model.Utente;

                if (tappedUser.Equals(App.getCorrente()))
                    App.menu.mostraProfilo();
                else
                    pagina.Navigation.PushAsync(new cp_ProfiloAltroUtente(tappedUser));
            };

            switch (tipo)
            {
                case tipoLista.lista:
                    // The notice replaces the whole view only when the list is empty and Tipo does
                    // not contain "Prevendita" (a case-sensitive check). An empty "Prevendita"
                    // event still gets the booking button.
                    if(pagina.getEvento().utentiLista.Count == 0 && !pagina.getEvento().Tipo.Contains("Prevendita"))
                        return factory_Avvisi.Instance.generaAvviso(AppResources.lbl_no_data, Color.White);
                    
                    var stackLista = new stackBottone
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Children =
                            {
                                { generaStackMaschioFemmina(pagina.getEvento().utentiLista)}
                            }
                    };

                    // Enabled only while hasUserIngresso is false for this event.
                    var prenota = new Button
                    {
                        BackgroundColor = Color.White,
                        TextColor = Color.FromHex("#FF7F00"),
                        BorderColor = Color.FromHex("#FF7F00"),
                        BorderWidth = 1,
                        BorderRadius = 5,
                        Text = AppResources.btn_book,
                        IsEnabled = App.getCorrente().hasUserIngresso(pagina.getEvento()) ? false : true,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Margin = new Thickness(20, 20, 20, 20)
                    };
                   
                    // Once the event is finished as of pagina.today, booking is disabled whether
                    // or not the user has an entry.
                    if (pagina.getEvento().isFinito(pagina.today))
                    {
                        prenota.IsEnabled = false;
                    }

                    // The button goes after the gender counts and before the list.
                    stackLista.setButton(prenota);
                    stackLista.Children.Add(lista);
                    // The list shows only users whose Privacy is false, but the counts above
                    // include every user. For example, 3 men and 2 women with one private user
                    // show counts of 3 and 2 but only 4 rows.
                    lista.ItemsSource = pagina.getEvento().utentiLista.FindAll(user => user.Privacy == false);
                    return stackLista;
                // getAcquistati() is called again for the empty check, the counts and the list
                // source.
                case tipoLista.acquistati:
                    if(pagina.getEvento().getAcquistati().Count == 0)
                        return factory_Avvisi.Instance.generaAvviso(AppResources.lbl_no_data, Color.White);

                    var stackAcquistati = new stackBottone
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Children =
                            {
                                { generaStackMaschioFemmina(pagina.getEvento().getAcquistati())}
                            }
                    };

                    // Disabled when hasUserPrevendita is true, and also once the event is
                    // finished.
                    var prenota1 = new Button
                    {
                        BackgroundColor = Color.White,
                        TextColor = Color.FromHex("#FF7F00"),
                        BorderColor = Color.FromHex("#FF7F00"),
                        BorderWidth = 1,
                        BorderRadius = 5,
                        Text = "Acquista",
                        IsEnabled = App.getCorrente().hasUserPrevendita(pagina.getEvento()) ? false : true,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Margin = new Thickness(20, 20, 20, 20)
                    };

                    if (pagina.getEvento().isFinito(pagina.today))
                        prenota1.IsEnabled = false;

                    stackAcquistati.setButton(prenota1);
                    stackAcquistati.Children.Add(lista);
                    lista.ItemsSource = pagina.getEvento().getAcquistati().FindAll(user => user.Privacy == false);
                    return stackAcquistati;
                // Participants get no action button, so a plain StackLayout is used instead of
                // stackBottone.
                case tipoLista.partecipanti:
                    if(pagina.getEvento().partecipanti.Count == 0)
                        return factory_Avvisi.Instance.generaAvviso(AppResources.lbl_no_data, Color.White);

                    var listaPartecipanti = new StackLayout
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                    };
                    listaPartecipanti.Children.Add(generaStackMaschioFemmina(pagina.getEvento().partecipanti));
                    listaPartecipanti.Children.Add(lista);
                    lista.ItemsSource = pagina.getEvento().partecipanti.FindAll(user => user.Privacy == false);
                    return listaPartecipanti;
            }
            // Reached only when tipo holds a value outside the three named members.
            return null;
        }

        /// <summary>
        /// Counts match the exact strings "Maschio" and "Femmina". Users with any other Sesso value
        /// appear in neither count.
        /// </summary>
        private StackLayout generaStackMaschioFemmina(List<Utente> utenti)
        {
            var stack = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(10, 10, 10, 10)
            };

            var maschi = new Label
            {
                Text = AppResources.lbl_male + ": " + utenti.FindAll(user => user.Sesso == "Maschio").Count.ToString(),
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.FromHex("#FF7F00"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
            };

            var femmine = new Label
            {
                Text = AppResources.lbl_female + ": " + utenti.FindAll(user => user.Sesso == "Femmina").Count.ToString(),
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.FromHex("#FF7F00"),
                HorizontalOptions = LayoutOptions.EndAndExpand
            };

            stack.Children.Add(maschi);
            stack.Children.Add(femmine);

            return stack;
        }

        public Xamarin.Forms.View generaMappaLocale(Evento evento)
        {
            var stack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // IsEnabled is false, so the map does not respond to touch. It is given the event's
            // single pin and centered on the event's coordinates.
            var mappa = new map_mappaPersonalizzata
            {
                HeightRequest = 300,
                IsShowingUser = false,
                MapType = MapType.Street,
                IsEnabled = false,
            };
            mappa.page = null;
            mappa.aggiornaMappa(new List<view_PinHangover> { evento.getPin() });
            mappa.centraMappa(evento.latitude, evento.longitude);

            // Opens the device's maps app: on Android by coordinates, labelled with the venue
            // name, and on other platforms by a text search of address and city.
            var navigation = new Button
            {
                Text = AppResources.btn_navigation,
                TextColor = Color.FromHex("#FF7F00"),
                HeightRequest = 40,
                BorderWidth = 1,
                BorderColor = Color.FromHex("#FF7F00"),
                CornerRadius = 5,
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(20, 0, 20, 10)
            };
            navigation.Clicked += (sender, e) =>
            {
                // Commas are replaced with dots because ToString uses the current culture, which
                // may print 45,46 instead of 45.46. The venue name is URL-encoded, as the address
                // is in the Apple Maps branch.
                if (Device.RuntimePlatform == Device.Android)
                    Device.OpenUri(new Uri("http://maps.google.com/maps?q=" + evento.latitude.ToString().Replace(",", ".") + "," + evento.longitude.ToString().Replace(",", ".") + "(" + Uri.EscapeDataString(evento.localeAssociato.Nome) + ")&z=15"));
                else
                    Device.OpenUri(new Uri(String.Format("http://maps.apple.com/?q={0}", System.Net.WebUtility.UrlEncode(evento.localeAssociato.Indirizzo + " " + evento.localeAssociato.Città))));
            };

            // Stacked vertically, with the map above the navigation button.
            stack.Children.Add(mappa);
            stack.Children.Add(navigation);

            return stack;
        }
    }
}
