/*
 * Builds the editing screen for one user setting into a cp_Schermata_Modifica page. The
 * constructor picks the screen straight away from a key: Nome gives name and surname fields, Città
 * gives a region and province map, and Cellulare gives a phone field. Any other key adds nothing.
 * Each builder sets the page title, adds its controls to stack_pagina_out and wires change
 * handlers that write each new value straight into the Utente, so the object changes while the
 * user types.
 */
using System;
using System.Threading.Tasks;
using Hangover.Model;
using Hangover.Pagine;
using Hangover.View;
using Xamarin.Forms;
using Hangover.Sistema;

namespace Hangover.Factory
{
    public class factory_SchermateImpostazioni
    {
        /// <summary>
        /// No state is kept; all work happens inside this call, so the page is filled as soon as
        /// the factory is created.
        /// </summary>
        public factory_SchermateImpostazioni(cp_Schermata_Modifica input, string cosa_visualizzare, Utente user)
        {
            generaSchermata(input, cosa_visualizzare, user);
        }

        /// <summary>
        /// Height for single-line entries: 30 on iOS and 40 on every other platform.
        /// </summary>
        public int altezzaSistema()
        {
            if (Device.RuntimePlatform == Device.iOS)
                return 30;
            else
                return 40;
        }

        public void generaSchermata(cp_Schermata_Modifica dove_generare, String cosa, Utente user)
        {
            switch (cosa)
            {
                case "Nome":
                    generaview_NomeCognome(dove_generare, user);
                    break;
                case "Città":
                    generaview_Citta(dove_generare, user);
                    break;
                case "Cellulare":
                    generaview_Cellulare(dove_generare, user);
                    break;
            }
        }


        void generaview_NomeCognome(cp_Schermata_Modifica input, Utente user)
        {
            input.Title = "Nome e Cognome";

            // Text is copied from the user unconditionally, unlike the phone field, which is
            // filled only when non-empty.
            Entry _nome = new Entry
            {
                Placeholder = "Nome",
                Text = user.Nome,
                HeightRequest = altezzaSistema(),
                Margin = new Thickness(5, 5, 5, 5)
            };
            Entry _cognome = new Entry
            {
                Placeholder = "Cognome",
                Text = user.Cognome,
                HeightRequest = altezzaSistema(),
                Margin = new Thickness(5, 5, 5, 5)
            };
            // Each keystroke overwrites user.Nome at once, rather than waiting for a save.
            _nome.TextChanged += (sender, e) =>
            {
                Entry entry = (Entry) sender;
                user.Nome = entry.Text;
            };
            _cognome.TextChanged += (sender, e) =>
            {
                Entry entry = (Entry) sender;
                user.Cognome = entry.Text;
            };

            input.stack_pagina_out.Children.Add(_nome);
            input.stack_pagina_out.Children.Add(_cognome);
        }

        async Task generaview_Citta(cp_Schermata_Modifica input, Utente user)
        {
            input.Title = AppResources.lbl_city;
            try
            {
                view_mappamondo MappaItalia = new view_mappamondo();
                // Province and region are preset only when they are non-null, so null values leave
                // the map without a preset selection.
                if (user.Citta != null)
                    MappaItalia.setProvincia(user.Citta);
                if (user.Regione != null)
                    MappaItalia.setRegione(user.Regione);

                // The selection arrives as the sender, cast to selectionWrapper, and both region
                // and city are copied from it on each selection.
                MappaItalia.entrySelected += (sender, e) =>
                {
                    var selezione = sender as view_mappamondo.selectionWrapper;
                    user.Regione = selezione.regione;
                    user.Citta = selezione.città;
                };
                input.stack_pagina_out.Children.Add(MappaItalia);
            }
            catch (Exception e)
            {
                // Any exception thrown while building the map is shown to the user as the error
                // description text followed by the exception message. Because the Add is the last
                // step in the try block, no map is added in that case.
                await App.mostraErrore(AppResources.lbl_error_description + e.Message);
            }
        }

        void generaview_Cellulare(cp_Schermata_Modifica input, Utente user)
        {
            input.Title = "Cellulare";

            Entry _telefono = new Entry
            {
                Placeholder = AppResources.lbl_cellphone,
                HeightRequest = altezzaSistema(),
                Margin = new Thickness(5, 5, 5, 5),
                Keyboard = Keyboard.Telephone
            };
            // Null and empty numbers both leave the field blank, so the placeholder shows.
            if (!string.IsNullOrEmpty(user.Cellulare))
                _telefono.Text = user.Cellulare;

            _telefono.TextChanged += (sender, e) =>
            {
                Entry entry = (Entry) sender;
                user.Cellulare = entry.Text;
            };

            input.stack_pagina_out.Children.Add(_telefono);
        }
    }
}
