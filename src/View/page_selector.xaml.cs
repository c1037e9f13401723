/*
 * Provides back and next buttons that page an abstract_Multipagina. Its two click handlers ask
 * that object to move one page down or up, while the four public methods let outside code enable
 * or disable each button. The target must be given to the constructor before any click arrives.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Hangover.Model;
using Hangover.Abstract;

namespace Hangover.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class page_selector : ContentView
    {
        #region Var. Istanza

        private abstract_Multipagina toControll;

        #endregion



        #region UI

        public page_selector(abstract_Multipagina input)
        {
            this.InitializeComponent();

            toControll = input;

            // On page 1 there is nothing to go back to, so back starts disabled. The next button
            // is not touched here.
            if (input.paginaCorrente == 1)
            {
                back_btn.IsEnabled = false;
            }
        }

        /// <summary>
        /// Chiamate generali del controller, ad asempio se nella pagina precendete il button next era disabilitato.
        /// </summary>
        public void abilitaBackButton()
        {
            back_btn.IsEnabled = true;
        }

        public void disabilitaBackButton()
        {
            back_btn.IsEnabled = false;
        }

        public void abilitaNextButton()
        {
            next_btn.IsEnabled = true;
        }

        public void disabilitaNextButton()
        {
            next_btn.IsEnabled = false;
        }

        #endregion


        #region Eventi

        private void handle_backButton(object sender, EventArgs e)
        {
            toControll.decrementaPagina();
        }

        private void handle_nextAction(object sender, EventArgs e)
        {
            toControll.incrementaPagina();
        }

        #endregion
    }
}
