/*
 * Builds a coloured banner with a white bold message. The constructor stores the message and
 * background colour, and mostra returns a new layout built from them rather than the Frame itself.
 */
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using static Hangover.App;

namespace Hangover.View
{
    public class view_Avviso : Frame
    {
        private string messaggio;
        private Color colore_sfondo;

        public view_Avviso()
        {

        }
        public view_Avviso(string _messaggio, Color _colore_sfondo)
        {
            messaggio = _messaggio;
            colore_sfondo = _colore_sfondo;
        }

        /// <summary>
        /// Returns a 40-unit-high layout on the stored background colour. Each call creates a new
        /// one, so the result can be placed in any parent.
        /// </summary>
        public StackLayout mostra()
        {
            StackLayout StackAvviso = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = colore_sfondo,
                HeightRequest = 40,
                Padding = 10,
                AutomationId = "a"
            };
            Label Etichetta = new Label
            {
                Text = messaggio,
                BackgroundColor = Color.Transparent,
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold
            };
            StackAvviso.Children.Add(Etichetta);
            return StackAvviso;
        }

        /// <summary>
        /// Shared static styling values that any code can read or change, affecting every use.
        /// </summary>
        public static float myFrameWidth = 1;
        public static float myCornerRadius = 12;
        public static Color myFrameColor = Color.WhiteSmoke;
        public static Color myBackgroundColor = Color.Transparent;

        
    }

}
