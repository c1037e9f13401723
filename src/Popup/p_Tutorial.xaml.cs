/*
 * Code-behind for a popup whose animation, centred card and disabled background-tap closing all
 * come from the XAML markup that the constructor loads.
 */
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Animations;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Extensions;

namespace Hangover.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]      
    public partial class p_Tutorial : PopupPage
    {
        public p_Tutorial(ContentPage page)
        {
            this.InitializeComponent();
        }
    }
}
