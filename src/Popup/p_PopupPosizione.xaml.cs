/*
 * A popup where the user picks an Italian region and city, stores the choice in the app's current
 * state and, on confirm, turns it into coordinates. The constructor adds a view_mappamondo picker
 * to the layout, limits it to Italy and seeds App.getCorrente() Regione and Citta with the map
 * defaults. Each picker selection overwrites those two names, and selectCitta checks the picker,
 * looks up the province and sets posizione before closing.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Hangover.View;
using Hangover.Mappamondo;

namespace Hangover.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class p_PopupPosizione : PopupPage
    {
        view_mappamondo pickerPosizione;
        public p_PopupPosizione()
        {
            InitializeComponent();
            // Insert at index 1 puts the picker second among stackPagina's children, after the
            // first child the XAML declares.
            stackPagina.Children.Insert(1, pickerPosizione = new view_mappamondo());
            pickerPosizione.setSoloItalia();
            pickerPosizione.entrySelected += cittaSelezionata;
            // pickerPosizione starts from the default city, before cittaSelezionata is subscribed.
            App.getCorrente().Regione = Mappamondo.Mappamondo.Instance.default_region.nome;
            App.getCorrente().Citta = Mappamondo.Mappamondo.Instance.default_provincia.nome;
        }
        private void cittaSelezionata(Object sender, EventArgs e)
        {
            // The sender is cast to selectionWrapper, and its città and regione names are copied
            // into the app state.
            view_mappamondo.selectionWrapper s = sender as view_mappamondo.selectionWrapper;
            App.getCorrente().Citta = s.città;
            App.getCorrente().Regione = s.regione;
        }
        private async void selectCitta(Object sender, EventArgs e)
        {
            // On an invalid selection an error is shown and the popup stays open, so posizione is
            // left as it was.
            if (!pickerPosizione.areInformationValid().isValid)
            {
                await App.mostraErrore(AppResources.error_no_selection);
                return;
            }
            // Coordinates come from looking up the stored names; if no region matches, posizione
            // keeps its previous value but the popup still closes.
            Mappamondo.Mappamondo.Regione reg = Mappamondo.Mappamondo.Instance.regioneDaNome(App.getCorrente().Regione);
            if (reg != null)
            {
                Mappamondo.Mappamondo.Provincia prov = Mappamondo.Mappamondo.Instance.provinciaDaNome(App.getCorrente().Citta, reg);
                App.getCorrente().posizione = new Location(prov.latitudine, prov.longitudine);
            }
            await Navigation.PopPopupAsync();
        }
    }
}
