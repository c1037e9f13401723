/*
 * Lets the user pick a home-country region and then a city from that region, or choose another
 * place through the segmented control. The current choice lives in one shared wrapper, which
 * starts at the Mappamondo singleton's default region and city. The pickers and the segmented
 * control update that wrapper, and every change raises entrySelected with the wrapper as sender.
 * areInformationValid reads the same controls to decide whether the choice is complete.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Hangover.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class view_mappamondo : ContentView
    {
        /// <summary>
        /// Sent as the sender of entrySelected; both fields are null after the non-home segment is
        /// chosen.
        /// </summary>
        public class selectionWrapper
        {
            public String regione;
            public String città;

            public void clearWrapper()
            {
                regione = città = null;
            }
        }

        public event EventHandler entrySelected;
        view_Autosuggestion picker_regioni;
        view_Autosuggestion picker_province;

        selectionWrapper wrapper;

        public view_mappamondo()
        {
            InitializeComponent();

            wrapper = new selectionWrapper { regione = Mappamondo.Mappamondo.Instance.default_region.nome, città = Mappamondo.Mappamondo.Instance.default_provincia.nome };
            
            // This empty handler keeps the event non-null, so the Invoke calls in
            // inizializzaPicker and later handlers don't throw a NullReferenceException when no
            // outside listener has subscribed yet.
            entrySelected += (object sender, EventArgs e) =>
            {

            };
        
            // This must follow the wrapper setup, because it raises entrySelected with the
            // wrapper.
            inizializzaPicker();
        }

        public void setSoloItalia()
        {
            SegControl.IsVisible = false;
        }

        public void setWorldWide()
        {
            SegControl.IsVisible = true;
        }

        /// <summary>
        /// Indexes 1 and 2 place the region and city pickers after SegControl, which is child 0 in
        /// the XAML.
        /// </summary>
        private void inizializzaPicker()
        {
            //REGIONI
            stackPagina.Children.Insert(1, picker_regioni = new view_Autosuggestion(AppResources.lbl_region) { AutomationId = "picker_regioni", itemSource = Mappamondo.Mappamondo.Instance.getRegioniToString(), textColor = Color.FromHex("#FF7F00"), Margin = new Thickness(0, 20, 0, 0), selectedItem = Mappamondo.Mappamondo.Instance.default_region.nome });
            picker_regioni.setSelectedEntry(Mappamondo.Mappamondo.Instance.default_region.nome);

            //CITTÀ
            stackPagina.Children.Insert(2, picker_province = new view_Autosuggestion(AppResources.lbl_select_city) { AutomationId = "picker_citta", itemSource = Mappamondo.Mappamondo.Instance.getCittaToString(Mappamondo.Mappamondo.Instance.default_region), textColor = Color.FromHex("#FF7F00"), Margin = new Thickness(0, 10, 0, 0), selectedItem = Mappamondo.Mappamondo.Instance.default_provincia.nome });
            picker_province.setSelectedEntry(Mappamondo.Mappamondo.Instance.default_provincia.nome);

            // Both pickers share one handler, which tells them apart by the AutomationId values
            // set above.
            picker_regioni.suggestionSelected += pickerVariati;
            picker_province.suggestionSelected += pickerVariati;

            entrySelected.Invoke(wrapper, new EventArgs());
        }

        public void setRegione(String Regione)
        {
            if (picker_regioni != null)
            {
                picker_regioni.selectedItem = Regione;
                picker_regioni.setSelectedEntry(Regione);
            }
            
        }

        public void setProvincia(String Provincia)
        {
            if (picker_province != null)
            {
                picker_province.selectedItem = Provincia;
                picker_province.setSelectedEntry(Provincia);
            }
        }

        private void pickerVariati(object sender, EventArgs e)
        {
            view_Autosuggestion picker = sender as view_Autosuggestion;
            string selezionato = picker.selectedItem;

            switch (picker.AutomationId)
            {
                case "picker_regioni":
                    wrapper.regione = selezionato;
                    // The city list is rebuilt from the region found by its name, and the city
                    // picker is emptied so a city from the old region can't stay selected.
                    picker_province.itemSource = Mappamondo.Mappamondo.Instance.getCittaToString(Mappamondo.Mappamondo.Instance.regioneDaNome(selezionato));
                    picker_province.emptySelection();
                    wrapper.città = null;
                    break;
                case "picker_citta":
                    wrapper.città = selezionato;
                    break;
            }

            entrySelected.Invoke(wrapper, e);
        }

        /// <summary>
        /// The choice is invalid when no region is selected, or when segment 0 is active and no
        /// city is selected; otherwise the result is valid with reason "ok!".
        /// </summary>
        public Pagine.cp_Registrazione.paginaRegistrazione.validityWrapper areInformationValid()
        {
            if ((SegControl.SelectedSegment == 0 && !picker_province.isEntrySelected()) || !picker_regioni.isEntrySelected())
                return new Pagine.cp_Registrazione.paginaRegistrazione.validityWrapper { isValid = false, reason = AppResources.error_no_city };

            return new Pagine.cp_Registrazione.paginaRegistrazione.validityWrapper { isValid = true, reason = "ok!" };
        }
        
        private void gestisciSegmented(object sender, SegmentedControl.FormsPlugin.Abstractions.ValueChangedEventArgs e)
        {
            // Segment 0 shows the pickers again and refills the wrapper from their current items,
            // so an earlier choice comes back after switching away and back.
            if ((sender as SegmentedControl.FormsPlugin.Abstractions.SegmentedControl).SelectedSegment == 0) {
                picker_province.IsVisible = picker_regioni.IsVisible = true;

                wrapper.regione = picker_regioni.selectedItem;
                wrapper.città = picker_province.selectedItem;
            }
            else {
                picker_province.IsVisible = picker_regioni.IsVisible = false;
                // Listeners then receive null region and city for a place outside the home
                // country.
                wrapper.clearWrapper();
            }
                

            entrySelected.Invoke(wrapper, e);
        }

    }
}
