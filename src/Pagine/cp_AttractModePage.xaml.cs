/*
 * Start page without a navigation bar that offers two sign-up routes: a Facebook login page or the
 * regular registration form, each pushed onto the navigation stack by its button handler.
 */
using System;
using Xamarin.Forms;

namespace Hangover.Pagine
{
    public partial class cp_AttractModePage : ContentPage
    {
        /// <summary>
        /// Returning false leaves back-button handling to the default navigation behaviour.
        /// </summary>
        protected override bool OnBackButtonPressed() { return false; }
        public cp_AttractModePage()
        {
            InitializeComponent();
            
            NavigationPage.SetHasNavigationBar(this, false);
            aggiustaInterfaccia();
          
        }

        private void aggiustaInterfaccia()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            // The register button's height depends on the platform: 40 on Android and 30
            // elsewhere.
            if(Device.RuntimePlatform == Device.Android)
            {
                registrati_btn.HeightRequest = 40;
            
            }
            else
            {
                registrati_btn.HeightRequest = 30;
            }
        }

        async void FacebookButton_Clicked(object sender, EventArgs e)
        {
           await Navigation.PushAsync(new cp_FacebookLoginView());
          
        }

        async void RegularRegistration(object sender, EventArgs e)
        {
           await Navigation.PushAsync(new cp_Registrazione());
              
        }
    }

}
