/*
 * Popup page that fills its text control from a shared factory instance when built and removes
 * itself from the popup stack when its close handler runs.
 */
using System;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Hangover.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class p_TerminiCondizioni : Rg.Plugins.Popup.Pages.PopupPage
    {
        public p_TerminiCondizioni()
        {
            InitializeComponent();
            // Runs after InitializeComponent, because the XAML-named controls exist only once that
            // call has completed.
            tc.Text = Factory.factory_testo.Instance.getTermini();

            if(Device.RuntimePlatform == Device.Android)
            {
                chiudi_btn.HeightRequest = 40;
            }
        }

        private void chiusura(object sender, EventArgs e)
        {
            // Pops with animation enabled.
            Navigation.PopPopupAsync(true);
        }
    }
}
