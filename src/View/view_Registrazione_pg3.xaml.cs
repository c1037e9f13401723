/*
 * Collects the user's home city and the terms acceptance. The city and region picked in view_citta
 * go into the passed-in Utente. Step validity comes only from view_citta, while
 * isRegistrazionePossibile checks acceptance on its own and warns the user.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Hangover.Model;
using Hangover.Pagine;
using static Hangover.Pagine.cp_Registrazione;
using Rg.Plugins.Popup.Extensions;

namespace Hangover.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class view_Registrazione_pg3 : paginaRegistrazione
    {
        Utente in_costruzione;

        /// <summary>
        /// Static, so acceptance outlives this page instance and a recreated page shows the tick
        /// again.
        /// </summary>
        static bool termini_accettati = false;

        public view_Registrazione_pg3(Utente input)
        {
            this.in_costruzione = input;
            InitializeComponent();
            // view_citta starts from the default city, before cittaSelezionata is subscribed.
            this.in_costruzione.Regione = Mappamondo.Mappamondo.Instance.default_region.nome;
            this.in_costruzione.Citta = Mappamondo.Mappamondo.Instance.default_provincia.nome;
            if (view_Registrazione_pg3.termini_accettati == true)
            {
                btn_termini.Image = "Tick.png";
            }
        }

        public override validityWrapper areInformationValid()
        {
            return view_citta.areInformationValid();
        }

        public bool isRegistrazionePossibile()
        {
            bool rit = true;
            if (view_Registrazione_pg3.termini_accettati == false)
            {
                App.mostraAvviso(AppResources.lbl_terms_warning);
                rit = false;
            }
            return rit;
        }

        void cittaSelezionata(Object sender, EventArgs e)
        {
            view_mappamondo.selectionWrapper sel = sender as view_mappamondo.selectionWrapper;
            this.in_costruzione.Citta = sel.città;
            this.in_costruzione.Regione = sel.regione;
        }

        /// <summary>
        /// Tapping the tick accepts the terms directly, whether or not the popup was opened.
        /// </summary>
        void accettaTerminiCondizioni(object sender, EventArgs e)
        {
            view_Registrazione_pg3.termini_accettati = true;
            btn_termini.Image = "Tick.png";
        }

        /// <summary>
        /// The push is not awaited, and the popup plays no part in setting acceptance.
        /// </summary>
        void mostraTerminiCondizioni(object sender, EventArgs e)
        {
            Navigation.PushPopupAsync(new Popup.p_TerminiCondizioni());
        }

    }

}
