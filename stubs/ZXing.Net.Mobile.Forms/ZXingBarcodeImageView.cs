// Stand-in for ZXing.Net.Mobile.Forms: ZXingBarcodeImageView encodes BarcodeValue with the served
// ZXing.Net; the code is kept as a BitMatrix (Matrice) and shown as a bitmap (BMP) image source.
using System.IO;
using Xamarin.Forms;
using ZXing;
using ZXing.Common;
using ZXing.Rendering;

namespace ZXing.Net.Mobile.Forms
{
    /// <summary>
    /// Unlike ZXing.Net.Mobile.Forms, where a platform renderer draws the barcode, this stub builds
    /// the image itself in genera as a BMP stream, and it adds Matrice, which the library class
    /// does not have.
    /// </summary>
    public class ZXingBarcodeImageView : Image
    {
        public static readonly BindableProperty BarcodeFormatProperty = BindableProperty.Create(nameof(BarcodeFormat), typeof(BarcodeFormat), typeof(ZXingBarcodeImageView), BarcodeFormat.QR_CODE,
            propertyChanged: (bindable, oldValue, newValue) => ((ZXingBarcodeImageView)bindable).genera());

        public static readonly BindableProperty BarcodeValueProperty = BindableProperty.Create(nameof(BarcodeValue), typeof(string), typeof(ZXingBarcodeImageView), null,
            propertyChanged: (bindable, oldValue, newValue) => ((ZXingBarcodeImageView)bindable).genera());

        public static readonly BindableProperty BarcodeOptionsProperty = BindableProperty.Create(nameof(BarcodeOptions), typeof(EncodingOptions), typeof(ZXingBarcodeImageView), null,
            propertyChanged: (bindable, oldValue, newValue) => ((ZXingBarcodeImageView)bindable).genera(),
            defaultValueCreator: bindable => new EncodingOptions());

        public BarcodeFormat BarcodeFormat
        {
            get => (BarcodeFormat)GetValue(BarcodeFormatProperty);
            set => SetValue(BarcodeFormatProperty, value);
        }

        public string BarcodeValue
        {
            get => (string)GetValue(BarcodeValueProperty);
            set => SetValue(BarcodeValueProperty, value);
        }

        public EncodingOptions BarcodeOptions
        {
            get => (EncodingOptions)GetValue(BarcodeOptionsProperty);
            set => SetValue(BarcodeOptionsProperty, value);
        }

        // The encoded code of BarcodeValue (null while there is no value).
        public BitMatrix Matrice { get; private set; }

        void genera()
        {
            if (string.IsNullOrEmpty(BarcodeValue))
            {
                Matrice = null;
                Source = null;
                return;
            }
            BarcodeFormat formato = BarcodeFormat;
            string valore = BarcodeValue;
            BitMatrix matrice = new BarcodeWriterGeneric { Format = formato, Options = BarcodeOptions }.Encode(valore);
            Matrice = matrice;
            Source = ImageSource.FromStream(() => bitmap(new PixelDataRenderer().Render(matrice, formato, valore)));
        }

        // 32-bit top-down BMP of the rendered pixels (BGRA).
        static Stream bitmap(PixelData pixel)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter w = new BinaryWriter(stream);
            w.Write((byte)'B');
            w.Write((byte)'M');
            w.Write(54 + pixel.Pixels.Length);
            w.Write(0);
            w.Write(54);
            w.Write(40);
            w.Write(pixel.Width);
            w.Write(-pixel.Height);
            w.Write((short)1);
            w.Write((short)32);
            w.Write(0);
            w.Write(pixel.Pixels.Length);
            w.Write(2835);
            w.Write(2835);
            w.Write(0);
            w.Write(0);
            w.Write(pixel.Pixels);
            w.Flush();
            stream.Position = 0;
            return stream;
        }
    }
}
