// Stand-in for ZXing.Net.Mobile.Forms (not served here): the scanner page. There is no camera:
// the page takes the name of a picture file as the camera's frame, reads its pixels with
// SkiaSharp and decodes them with ZXing.Net.
using System;
using System.IO;
using SkiaSharp;
using Xamarin.Forms;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingScannerPage : ContentPage
    {
        public event Action<Result> OnScanResult;

        public bool IsScanning { get; set; } = true;

        public ZXingScannerPage()
        {
            Title = "Escáner";
            var frame = new Entry { Placeholder = "Imagen del código de barras" };
            frame.Completed += (sender, e) => Scan(frame.Text);
            Content = frame;
        }

        void Scan(string file)
        {
            if (!IsScanning || !File.Exists(file))
            {
                return;
            }
            using (var bitmap = SKBitmap.Decode(file))
            {
                if (bitmap == null)
                {
                    return;
                }
                var pixels = new byte[bitmap.Width * bitmap.Height * 4];
                var i = 0;
                foreach (var color in bitmap.Pixels)
                {
                    pixels[i++] = color.Blue;
                    pixels[i++] = color.Green;
                    pixels[i++] = color.Red;
                    pixels[i++] = color.Alpha;
                }
                var source = new RGBLuminanceSource(pixels, bitmap.Width, bitmap.Height, RGBLuminanceSource.BitmapFormat.BGRA32);
                var result = new BarcodeReaderGeneric().Decode(source);
                if (result != null)
                {
                    OnScanResult?.Invoke(result);
                }
            }
        }
    }
}
