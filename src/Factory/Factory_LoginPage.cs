/*
 * Builds the login panel as a loginStack, a StackLayout subclass that keeps references to the
 * buttons it shows so callers can attach handlers to them. getLoginStack picks a Facebook layout
 * when Facebook.Facebook.isServiceActive is true and a default layout otherwise. Both layouts put
 * a white, shadowed Frame holding a vertical form into the loginStack. Each button is first stored
 * on a loginStack field and then read back through that loginStack's getter to be added to the
 * form. Button heights come from App.isAndroidPlatform: 40 on Android, 30 elsewhere.
 */
using Xamarin.Forms;

namespace Hangover.Factory
{ 
    /// <summary>
    /// Holds no state besides the shared instance, so every layout method builds new controls on
    /// each call.
    /// </summary>
    public class factory_LoginPage
    {
        private static readonly factory_LoginPage instance = new factory_LoginPage(); 
        public static factory_LoginPage Instance { get { return instance; } }
		/// <summary>
		/// An explicit static constructor, even an empty one, stops the type from being marked
		/// beforefieldinit, so the instance initializer runs when the type is first used.
		/// </summary>
		static factory_LoginPage()
		{ }

        /// <summary>
        /// The flag is read on every call, so a change to it applies to the next panel that is
        /// built.
        /// </summary>
        public loginStack getLoginStack()
        {
            if (Facebook.Facebook.isServiceActive)
                return getFacebookLogin();
            else
                return getDefaultLogin();
        }
        /// <summary>
        /// Form order is Login, the "Oppure" label, Registrati, then the anonymous button.
        /// facebookLogin is never assigned here, so getFacebookLoginButton returns null for this
        /// layout and callers must check for it before subscribing.
        /// </summary>
        private loginStack getDefaultLogin()
        {
            loginStack stackLayout = new loginStack
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 0
            };

            var sfondo = new Frame()
            {
                BackgroundColor = Color.White,
                HasShadow = true,
                CornerRadius = 5
            };

            var form = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical
            };

            sfondo.Content = form;

            var oppure = new Label()
            {
                Text = "Oppure",
                TextColor = Color.Silver,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontAttributes = FontAttributes.Bold
            };

            // Height is 40 on Android and 30 elsewhere.
            stackLayout.regularLogin = new Button
            {
                Text = "Login",
                TextColor = Color.White,
                BackgroundColor = Color.FromHex("#FF7F00"),
                FontAttributes = FontAttributes.Bold,
                HeightRequest = getLoginButtonHeight(),
                BorderRadius = 5
            };
            stackLayout.registrazione = new Button
            {
                Text = "Registrati",
                TextColor = Color.White,
                BackgroundColor = Color.FromHex("#FF7F00"),
                FontAttributes = FontAttributes.Bold,
                HeightRequest = getLoginButtonHeight(),
                BorderRadius = 5,
            };

            // Only this layout gives the anonymous button a fixed width of 200. The 5-unit top
            // margin separates it from the button above.
            stackLayout.anonymusLogin = new Button
            {
                Text = AppResources.lbl_no_signup,
                BackgroundColor = Color.Transparent,
                TextColor = Color.FromHex("#FF7F00"),
                BorderColor = Color.FromHex("#FF7F00"),
                CornerRadius = 5,
                HeightRequest = getRegistrationButtonHeight(),
                BorderWidth = 1,
                WidthRequest = 200,
                Margin = new Thickness(0, 5, 0, 0)
            };

            // The getters return the same instances stored on the fields, so handlers attached
            // through either route act on the buttons that are shown.
            form.Children.Add(stackLayout.getLoginButton());
            form.Children.Add(oppure);
            form.Children.Add(stackLayout.getRegistationButton());
            form.Children.Add(stackLayout.getAnonymusButton());
            stackLayout.Children.Add(sfondo);
            return stackLayout;
        }
        /// <summary>
        /// Inside the frame the order is Facebook, the "or" label, Login, then anonymous. The
        /// registration button goes outside the frame, below it, with a transparent background,
        /// white text, font size 13 and no height request.
        /// </summary>
        private loginStack getFacebookLogin()
        {
            loginStack stackLayout = new loginStack
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 0
            };

            var sfondo = new Frame()
            {
                BackgroundColor = Color.White,
                HasShadow = true,
                CornerRadius = 5
            };

            var form = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical
            };

            sfondo.Content = form;

            // Uses a fixed height of 40 on every platform, unlike the other buttons, which take
            // their height from the platform check.
            stackLayout.facebookLogin = new Button()
            {
                HeightRequest = 40,
                Text = "Facebook",
                BackgroundColor = Color.FromHex("#3b5998"),
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold
            };

            var oppure = new Label()
            {
                Text = AppResources.lbl_or,
                TextColor = Color.Silver,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontAttributes = FontAttributes.Bold
            };

            stackLayout.regularLogin = new Button
            {
                Text = AppResources.lbl_login,
                TextColor = Color.White,
                BackgroundColor = Color.FromHex("#FF7F00"),
                FontAttributes = FontAttributes.Bold,
                HeightRequest = getLoginButtonHeight(),
                BorderRadius = 5
            };
            stackLayout.registrazione = new Button
            {
                Text = AppResources.lbl_signup_bate,
                TextColor = Color.White,
                BackgroundColor = Color.Transparent,
                FontSize = 13,
                FontAttributes = FontAttributes.Bold
            };

            stackLayout.anonymusLogin = new Button
            {
                Text = AppResources.lbl_no_signup,
                BackgroundColor = Color.Transparent,
                TextColor = Color.FromHex("#FF7F00"),
                BorderColor = Color.FromHex("#FF7F00"),
                CornerRadius = 5,
                HeightRequest = getRegistrationButtonHeight(),
                BorderWidth = 1,
                Margin = new Thickness(0, 5, 0, 0)
            };

            form.Children.Add(stackLayout.getFacebookLoginButton());
            form.Children.Add(oppure);
            form.Children.Add(stackLayout.getLoginButton());
            form.Children.Add(stackLayout.getAnonymusButton());
            stackLayout.Children.Add(sfondo);
            // Added after the frame, so it sits directly under the card, with no gap because
            // Spacing is 0.
            stackLayout.Children.Add(stackLayout.getRegistationButton());

            return stackLayout;
        }

        /// <summary>
        /// Used for the Login button in both layouts and for Registrati in the default layout.
        /// </summary>
        private int getLoginButtonHeight()
        {
            if (App.isAndroidPlatform())
                return 40;
            else
                return 30;
        }

        /// <summary>
        /// Gives the same values as getLoginButtonHeight and is used only for the anonymous button.
        /// </summary>
        private int getRegistrationButtonHeight()
        {
            if (App.isAndroidPlatform())
                return 40;
            else
                return 30;
        }

        /// <summary>
        /// Public button fields with plain getters. Any field that a layout does not assign stays
        /// null.
        /// </summary>
        public class loginStack : StackLayout
        {
            public Button facebookLogin, regularLogin, registrazione,anonymusLogin;

            public Button getLoginButton()
            {
                return regularLogin;
            }

            public Button getRegistationButton()
            {
                return registrazione;
            }

            public Button getAnonymusButton()
            {
                return anonymusLogin;
            }

            public Button getFacebookLoginButton()
            {
                return facebookLogin;
            }
        }
    }
}
