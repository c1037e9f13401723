/*
 * Shows a warning text in a popup that closes itself after a number of seconds, two unless the
 * second constructor gives another; each constructor sets the label and starts the timed close
 * without awaiting it.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Extensions;

namespace Hangover.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class p_Warning : Rg.Plugins.Popup.Pages.PopupPage
    {
        private Int32 SECONDI = 2;

        public p_Warning(string avviso)
        {
            InitializeComponent();
            lbl_avviso.Text = avviso;
            // The delay counts from construction, not from when the popup is pushed.
            dismiss();
        }

        public p_Warning(string avviso, Int32 secondi)
        {
            InitializeComponent();
            lbl_avviso.Text = avviso;
            SECONDI = secondi;
            dismiss();
        }

        private async Task dismiss()
        {
            // Seconds become milliseconds, so 3 waits 3000 ms.
            await Task.Delay(SECONDI * 1000);
            // Only this warning is closed, and only while no other popup is above it.
            if (PopupNavigation.Instance.PopupStack.LastOrDefault() == this)
                await Navigation.PopPopupAsync();
        }
    }

}
