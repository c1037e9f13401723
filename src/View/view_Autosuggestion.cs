/*
 * A text field with a filterable suggestion list. Typing filters itemSource into a hidden-or-shown
 * list below the entry. Picking a row writes it into the entry and records it as the selection.
 * selectedEntry is the shared state: any text change clears it, and only a list pick or
 * setSelectedEntry sets it, so free typing never counts as a selection.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Hangover.View
{
    public class view_Autosuggestion : StackLayout
    {
        private string selectedEntry;
        private Entry entry;
        private view_Lista lista;
        public List<string> itemSource { get; set; }
        /// <summary>
        /// A null value is ignored. Setting entry.Text raises TextChanged, so testoVariato clears
        /// selectedEntry and shows the filtered list. nascondiLista runs afterwards so the list
        /// ends up hidden.
        /// </summary>
        public string selectedItem { get=>selectedEntry; set
            {
                if (value == null) return;
                entry.Text = value;
                nascondiLista();
            } }

        /// <summary>
        /// On Android each row gets 40 units, so 3 matches give 120 and no matches give 0. A null
        /// list, and every other platform, gets a fixed 100.
        /// </summary>
        private int getHeightRequest(List<string> informations)
        {
            if (App.isAndroidPlatform())
                return informations!=null ? informations.Count * 40 : 100;
            else
                return 100;
        }

        /// <summary>
        /// Setting the text to empty also runs testoVariato, which hides the list; the explicit
        /// hide keeps the result independent of that.
        /// </summary>
        public void emptySelection()
        {
            selectedEntry = null;
            entry.Text = string.Empty;
            nascondiLista();
        }

        /// <summary>
        /// Input that is not in itemSource leaves the current selection unchanged.
        /// </summary>
        public void setSelectedEntry(string input)
        {
            if (itemSource.Contains(input))
                selectedEntry = input;
        }

        public bool isEntrySelected()
        {
            return !string.IsNullOrEmpty(selectedEntry);
        }

        public Color textColor { get; set; }
        public event EventHandler suggestionSelected;

        public void setTextColor(Color colore)
        {
            entry.TextColor = colore;
        }

        public void setPlaceholder(string placeholder)
        {
            entry.Placeholder = placeholder;
        }

        public view_Autosuggestion(string placeholder)
        {
            Frame frame = new Frame
            {
                BorderColor = Color.Gray,
                Padding = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasShadow=false
            };
            StackLayout StackIngresso = new StackLayout
            {
                Padding = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            frame.Content = StackIngresso;
            entry = new Entry
            {
                Placeholder=placeholder,
                TextColor=textColor
            };
            entry.TextChanged += testoVariato;

            lista = new view_Lista
            {
                Margin = new Thickness(10, 0, 10, 0)
            };
            lista.ItemSelected += itemSelected;
            // itemSource is still unassigned while the constructor runs, so this gives the 100
            // fallback on every platform until the first filter.
            lista.HeightRequest = getHeightRequest(itemSource);
            StackIngresso.Children.Add(entry);
            StackIngresso.Children.Add(lista);
            nascondiLista();
            // An empty handler lets itemSelected raise the event without checking for subscribers.
            suggestionSelected = delegate { };
            this.Children.Add(frame);
        }

        private void itemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Assigning selectedItem triggers testoVariato, which sets selectedEntry to null, so
            // selectedEntry is assigned after the setter has run. A selection cleared to null is
            // ignored.
            if (e.SelectedItem == null)
                return;
            // Reads the pick from the list's SelectedItem, which must be a wrapperLista, not from
            // the event args.
            selectedEntry = selectedItem = (((ListView)sender).SelectedItem as wrapperLista).titolo;
            suggestionSelected(this, e);
        }

        /// <summary>
        /// Every change clears the selection first. Empty text hides the list, and non-empty text
        /// shows it and refilters it.
        /// </summary>
        private void testoVariato(object sender, TextChangedEventArgs e)
        {
            Entry entry = (Entry)sender;
            selectedEntry = null;
            if (entry.Text == null)
                return;
            if (string.IsNullOrEmpty(entry.Text))
            {
                nascondiLista();
                return;
            }
            else
            {
                mostraLista();
                aggiornaLista(entry.Text);
            }
        }

        /// <summary>
        /// Row model for the list. getTitolo and getColor are the read-only properties that cella
        /// binds to.
        /// </summary>
        public class wrapperLista
        {
            public string titolo { get; set; }
            public Color color { get; set; }
            public string getTitolo { get => titolo; }
            public Color getColor { get => color; }

            public static List<wrapperLista> getWrappers(List<string> strings, Color color)
            {
                List<wrapperLista> wrappers = new List<wrapperLista>();
                foreach (var s in strings)
                    wrappers.Add(new wrapperLista { titolo = s, color = color });
                return wrappers;
            }
        }

        /// <summary>
        /// Row template: a bold label whose text and colour are bound to the row's wrapperLista.
        /// </summary>
        public class cella : ViewCell
        {
            public cella()
            {
                View = new contentView();
            }

            public class contentView : ContentView
            {
                public contentView()
                {
                    StackLayout mystack = new StackLayout
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor=Color.White,
                        Spacing = 5
                    };
                    Label label = new Label
                    {
                        FontAttributes = FontAttributes.Bold,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        FontSize=15
                    };
                    label.SetBinding(Label.TextProperty, new Binding("getTitolo"));
                    label.SetBinding(Label.TextColorProperty, new Binding("getColor"));
                    mystack.Children.Add(label);
                    this.Content = mystack;
                }
            }
        }

        /// <summary>
        /// An item matches if it, or its upper- or lower-cased form, contains the typed text
        /// verbatim. "ro" and "RO" both match "Roma", while "rO" matches only items containing "rO"
        /// exactly.
        /// </summary>
        private void aggiornaLista(string testo)
        {
            List<string> risultati = itemSource.FindAll(
                delegate (String parola)
                {
                    return (parola.Contains(testo) || parola.ToUpper().Contains(testo) || parola.ToLower().Contains(testo));

                }
                );

            try
            {
                lista.ItemsSource = new List<wrapperLista>();
                lista.ItemTemplate = new DataTemplate(typeof(cella));
                // Rows take the current textColor, not the colour given to setTextColor.
                lista.ItemsSource = wrapperLista.getWrappers(risultati,textColor);
                // Height follows the match count, so the list grows with the results on Android.
                lista.HeightRequest = getHeightRequest(risultati);
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Reads selectedEntry through the getter, so unlike isEntrySelected it is true for an
        /// empty-string selection.
        /// </summary>
        public bool isItemSelected()
        {
            return selectedItem != null;
        }

        private void mostraLista()
        {
            try
            {
                lista.IsVisible = true;
            }
            catch (Exception e)
            {
            }
        }

        private void nascondiLista()
        {
            try
            {
                lista.IsVisible = false;
            }
            catch (Exception e)

            {
            }
        }
    }

}
