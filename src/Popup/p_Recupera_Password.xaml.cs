/*
 * Shows a popup for requesting a password-reset email, with the field prefilled from the given
 * address. Sending shows a loading popup, calls the shared persistence singleton, reports an error
 * or a confirmation, then closes every popup; the back button closes only the top one.
 */
using System;
using Hangover.PersistanceStorage;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Hangover.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class p_Recupera_Password : Rg.Plugins.Popup.Pages.PopupPage

    {
        string email;

        public p_Recupera_Password (string Email)
		{
			// Must run before email_field is used, since the named XAML elements are only set up
			// by this call.
			InitializeComponent ();
            email = Email;
            email_field.Text = email;
            impostaInterfaccia();
		}

        void impostaInterfaccia()
        {
            // Only Android gets the fixed 40-unit heights; other platforms keep their default
            // sizes.
            if (Device.RuntimePlatform==Device.Android)
            {
                email_field.HeightRequest = 40;
                btn_send.HeightRequest = 40;
                btn_indietro.HeightRequest = 40;
            }

        }

        async void password_reset(object sender, EventArgs e)
        {
            // Blank or whitespace-only input returns silently, with no message and no loading
            // popup.
            if (String.IsNullOrWhiteSpace(email_field.Text))
                return;

            await this.Navigation.PushPopupAsync(new p_Loading_indicator());

            var authResult = await PersistanceStorage.PersistanceStorage.Instance.inviaPasswordResetAsync(email_field.Text);

            if (!authResult.isSuccessFull())
            {
                await App.mostraErrore(authResult.message);
                  
            }
            else
            {
                   await App.mostraAvviso(AppResources.lbl_recovery_complete + " "+email_field.Text);
                       
            }

            // Runs in both outcomes, so the loading indicator and this page are both closed.
            await App.dismissAllPopup();
        }

        async void Indietro(object sender, EventArgs e)
        {
            await Navigation.PopPopupAsync();
        }
    }
}
