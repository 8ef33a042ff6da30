// Stand-in for Camera.MAUI's barcode image control (no registry here serves the package): it encodes its
// text with ZXing.Net in the chosen format and size. No renderer draws it here: the image is ZXing's matrix.
using Microsoft.Maui.Controls;
using ZXing;
using ZXing.Common;

namespace Camera.MAUI
{
    public class BarcodeImage : Image
    {
        public static readonly BindableProperty BarcodeProperty =
            BindableProperty.Create(nameof(Barcode), typeof(string), typeof(BarcodeImage), null, propertyChanged: Encode);

        public static readonly BindableProperty BarcodeFormatProperty =
            BindableProperty.Create(nameof(BarcodeFormat), typeof(BarcodeFormat), typeof(BarcodeImage), BarcodeFormat.QR_CODE, propertyChanged: Encode);

        public static readonly BindableProperty BarcodeWidthProperty =
            BindableProperty.Create(nameof(BarcodeWidth), typeof(int), typeof(BarcodeImage), 0, propertyChanged: Encode);

        public static readonly BindableProperty BarcodeHeightProperty =
            BindableProperty.Create(nameof(BarcodeHeight), typeof(int), typeof(BarcodeImage), 0, propertyChanged: Encode);

        public string Barcode
        {
            get => (string)GetValue(BarcodeProperty);
            set => SetValue(BarcodeProperty, value);
        }

        public BarcodeFormat BarcodeFormat
        {
            get => (BarcodeFormat)GetValue(BarcodeFormatProperty);
            set => SetValue(BarcodeFormatProperty, value);
        }

        public int BarcodeWidth
        {
            get => (int)GetValue(BarcodeWidthProperty);
            set => SetValue(BarcodeWidthProperty, value);
        }

        public int BarcodeHeight
        {
            get => (int)GetValue(BarcodeHeightProperty);
            set => SetValue(BarcodeHeightProperty, value);
        }

        /// <summary>The image: ZXing's matrix of the text (true is a dark module); null without a text.</summary>
        public BitMatrix Matrix { get; private set; }

        static void Encode(BindableObject bindable, object oldValue, object newValue)
        {
            var image = (BarcodeImage)bindable;
            image.Matrix = string.IsNullOrEmpty(image.Barcode)
                ? null
                : new MultiFormatWriter().encode(image.Barcode, Enum.Parse<global::ZXing.BarcodeFormat>(image.BarcodeFormat.ToString()),
                    image.BarcodeWidth, image.BarcodeHeight);
        }
    }
}
