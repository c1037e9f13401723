/*
 * Shows a ticket's QR code in a popup: the constructor takes a Biglietto and passes its QRCode
 * string to the XAML barcode view, which renders it.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Hangover.View;
using Hangover.Popup;
using ZXing.Common;
using Hangover.Model;
using ZXing;

namespace Hangover.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class p_QRBiglietto : PopupPage
    {
        public p_QRBiglietto(Biglietto biglietto)
        {
            InitializeComponent();
            QRCode.BarcodeValue = biglietto.QRCode;
        }
    }
}
