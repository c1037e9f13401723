/*
 * Builds the first sign-up step on top of a user model. The constructor sizes the entries and
 * fills them from the model. When a service object is supplied, it also drops the two password
 * entries from the layout and locks every field the model already holds. Each entry's text change
 * is routed by its ClassId into the matching model property, and the gender selector writes
 * "Maschio" or "Femmina", so the model follows the screen as the user types. Two checks follow:
 * areDatiValidi reads the entries, marks the first bad one red and returns its message, while
 * areInformationValid reads the model and returns a validityWrapper.
 */
using Hangover.Model;
using Hangover.Abstract;
using static Hangover.Pagine.cp_Registrazione;
using SegmentedControl.FormsPlugin.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Hangover.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class view_Registrazione_pg1 : paginaRegistrazione
    {
        /// <summary>
        /// Model that the change handlers keep in step with the entries; areInformationValid checks
        /// this rather than the on-screen text.
        /// </summary>
        private Utente in_costruzione;

        /// <summary>
        /// Only ever tested for null: a non-null value switches the page to provider mode, which
        /// removes and disables the password entries and skips every password check.
        /// </summary>
        private abstract_ServiceWrapper service;

        /// <summary>
        /// Order matters: settaInterfaccia must see the stored service to remove the password rows,
        /// and aggiungiInfo must run after in_costruzione is set, because each Text it assigns
        /// raises TestoVariato, which writes back into that field.
        /// </summary>
        public view_Registrazione_pg1(Utente input, abstract_ServiceWrapper service)
        {
            InitializeComponent();
            in_costruzione = input;
            this.service = service;
            settaInterfaccia();
            aggiungiInfo(input);
            popolaInfoFromService();
        }
        /// <summary>
        /// Runs after aggiungiInfo, so the texts are already filled and this step mainly locks
        /// them. An empty model value leaves its entry editable, so a provider that gave no surname
        /// still lets the user type one.
        /// </summary>
        public void popolaInfoFromService()
        {
            if (service == null)
                return;
            // These entries are already out of the layout; disabling them also makes
            // areInformationValid skip its password checks, which key off IsEnabled.
            campo_password.IsEnabled = false;
            campo_ripeti_password.IsEnabled = false;
            
            if (!string.IsNullOrEmpty(in_costruzione.Nome))
            {
                this.campo_nome.Text = in_costruzione.Nome;
                this.campo_nome.IsEnabled = false;
            }
            if (!string.IsNullOrEmpty(in_costruzione.Cognome))
            {
                this.campo_cognome.Text = in_costruzione.Cognome;
                this.campo_cognome.IsEnabled = false;
            }
            if (!string.IsNullOrEmpty(in_costruzione.email))
            {
                this.campo_email.Text = in_costruzione.email;
                this.campo_email.IsEnabled = false;
            }
            // Any value other than "Maschio", such as "Femmina" or an unexpected string, selects
            // the second segment.
            if (!string.IsNullOrEmpty(in_costruzione.Sesso))
            {
                if (in_costruzione.Sesso.Equals("Maschio"))
                    this.SegControl.SelectedSegment = 0;
                else
                    this.SegControl.SelectedSegment = 1;
            }
        }
        /// <summary>
        /// Only non-empty values overwrite the entries, so blank ones keep their placeholder
        /// visible. A stored password fills both entries, so the match check passes when the user
        /// comes back to this step.
        /// </summary>
        private void aggiungiInfo(Utente input)
        {
            if (!string.IsNullOrEmpty(input.Nome))
                this.campo_nome.Text = input.Nome;
            if (!string.IsNullOrEmpty(input.Cognome))
                this.campo_cognome.Text = input.Cognome;
            if (!string.IsNullOrEmpty(input.email))
                this.campo_email.Text = input.email;
            if (!string.IsNullOrEmpty(input.password))
            {
                this.campo_password.Text = input.password;
                this.campo_ripeti_password.Text = input.password;
            }
            if (input.Sesso.Equals("Maschio"))
                this.SegControl.SelectedSegment = 0;
            else
                this.SegControl.SelectedSegment = 1;
        }
        /// <summary>
        /// Maps the segment index to the stored text: 0 gives "Maschio" and any other index gives
        /// "Femmina", the reverse of the mapping used when filling the page.
        /// </summary>
        private void sesso_cambiato(object sender, SegmentedControl.FormsPlugin.Abstractions.ValueChangedEventArgs e)
        {
            if (SegControl.SelectedSegment == 0)
                in_costruzione.Sesso = "Maschio";
            else
                in_costruzione.Sesso = "Femmina";
        }

        /// <summary>
        /// Android gets taller entries, 40 instead of the 30 set in markup.
        /// </summary>
        private void settaInterfaccia()
        {
            // MODIFICA RELATIVA ALL' ANDROID
            if (Device.RuntimePlatform == Device.Android)
            {
                this.campo_nome.HeightRequest = 40;
                this.campo_cognome.HeightRequest = 40;
                this.campo_password.HeightRequest = 40;
                this.campo_ripeti_password.HeightRequest = 40;
                this.campo_cellulare.HeightRequest = 40;
                this.campo_email.HeightRequest = 40;
            }
            if (service != null)
            {
                // The children start as name, surname, email, password, repeat password, phone and
                // gender. Removing index 3 deletes the password row, the repeat row then shifts to
                // index 3, and the second call removes it. Reordering the markup would make these
                // calls remove the wrong rows.
                this.stack_pagina.Children.RemoveAt(3);
                this.stack_pagina.Children.RemoveAt(3);
            }
            
        }

        void TestoVariato(object sender, TextChangedEventArgs e)
        {
            Entry att = (Entry)sender;
            // Dispatch by ClassId: the repeat-password entry has no ClassId, and the phone entry's
            // "phone" has no case, so neither reaches the model. The repeat value is read straight
            // from its entry when validating.
            switch (att.ClassId) //classID = tag
            {
                case "name":
                    {
                        this.in_costruzione.Nome = att.Text;
                        break;
                    }
                case "surname":
                    {
                        this.in_costruzione.Cognome = att.Text;
                        break;
                    }
                case "email":
                    {
                        this.in_costruzione.email = att.Text;
                        break;
                    }
                case "password":
                    {
                        this.in_costruzione.password = att.Text;
                        break;
                    }
            }
        }

        /// <summary>
        /// Returns an empty string when every check passes, otherwise the message for the first
        /// failure in this order: name, surname, email, "@" in email, password, repeat, match.
        /// Example: name "Anna", surname "Rossi" and email "anna.example" give
        /// error_no_valid_email, and the email placeholder turns red. Whitespace-only values count
        /// as missing here.
        /// </summary>
        public string areDatiValidi()
        {
            string messaggio = "";
            if (string.IsNullOrWhiteSpace(this.campo_nome.Text))
            {
                messaggio = AppResources.error_no_name;
                this.segnalaDatoErrato(this.campo_nome);
                return messaggio;
            }
            else if (string.IsNullOrWhiteSpace(this.campo_cognome.Text))
            {
                messaggio = AppResources.error_no_surname;
                this.segnalaDatoErrato(this.campo_cognome);
                return messaggio;
            }
            else if (string.IsNullOrWhiteSpace(this.campo_email.Text))
            {
                messaggio = AppResources.error_no_email;
                this.segnalaDatoErrato(this.campo_email);
                return messaggio;
            }
            else if (campo_email.Text.IndexOf("@") == -1)
            {
                messaggio = AppResources.error_no_valid_email;
                this.segnalaDatoErrato(this.campo_email);
                return messaggio;
            }
            else if (string.IsNullOrWhiteSpace(this.campo_password.Text) && this.service == null)
            {
                messaggio = AppResources.error_no_password;
                this.segnalaDatoErrato(this.campo_password);
                return messaggio;
            }
            else if (string.IsNullOrWhiteSpace(this.campo_ripeti_password.Text) && this.service == null)
            {
                messaggio = AppResources.lbl_repeat_password;
                this.segnalaDatoErrato(this.campo_ripeti_password);
                return messaggio;
            }
            else if(this.service == null)
            {
                // Ordinal, case-sensitive comparison; on a mismatch both entries are marked.
                if (!this.campo_password.Text.Equals(this.campo_ripeti_password.Text))
                {
                    messaggio = AppResources.error_password_do_not_match;
                    this.segnalaDatoErrato(campo_password);
                    this.segnalaDatoErrato(campo_ripeti_password);
                    return messaggio;
                }
            }
            return messaggio;
        }
        /// <summary>
        /// The placeholder colour only shows while the entry is empty, and nothing in this class
        /// sets it back.
        /// </summary>
        private void segnalaDatoErrato(Entry input)
        {
            input.PlaceholderColor = Color.Red;
        }

        /// <summary>
        /// Checks the model instead of the entries and uses IsNullOrEmpty, so a name made only of
        /// spaces passes here while areDatiValidi rejects it. A locked email is not checked again,
        /// and the password checks run only while the password entry is enabled, which is when no
        /// service is set.
        /// </summary>
        public override validityWrapper areInformationValid()
        {
            if (string.IsNullOrEmpty(in_costruzione.Nome))
                return new validityWrapper() { isValid = false, reason = AppResources.error_no_name};
            if (string.IsNullOrEmpty(in_costruzione.Cognome))
                return new validityWrapper() { isValid = false, reason = AppResources.error_no_surname};
            if (campo_email.IsEnabled)
                if (string.IsNullOrEmpty(in_costruzione.email) || in_costruzione.email.IndexOf("@") == -1)
                    return new validityWrapper() { isValid = false, reason = AppResources.error_no_valid_email};
            if(campo_password.IsEnabled)
                if (string.IsNullOrEmpty(in_costruzione.password))
                    return new validityWrapper() { isValid = false, reason = AppResources.error_no_valid_password};
            // Compares the entries' text, since the repeat value is never copied into the model.
            if (campo_password.IsEnabled)
                if (this.campo_password.Text != this.campo_ripeti_password.Text)
                    return new validityWrapper() { isValid = false, reason = AppResources.error_password_do_not_match };
            return new validityWrapper() { isValid = true, reason = "ok!"};
        }
    }
}
