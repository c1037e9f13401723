/*
 * Code-behind for a popup page whose markup defines the card, spinner and scale animation.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;

namespace Hangover.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class p_Loading_indicator : PopupPage
	{
		public p_Loading_indicator ()
		{
            // Builds the markup; the named elements stay null until this runs.
            InitializeComponent ();
		}
	}
}
