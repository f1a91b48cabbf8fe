/*
 * Reports the pixel size of an image to shared code through the Xamarin.Forms dependency service.
 * The name is first looked up as an Android drawable. A URL that matches no drawable is downloaded
 * and decoded. Anything else is measured from the drawable resource's bounds only.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Graphics;
using ElriVia.Droid;
using ElriVia.Helpers;
using Xamarin.Forms;

[assembly: Dependency(typeof(ImageSizer_Android))]
namespace ElriVia.Droid
{
    public class ImageSizer_Android : IImageSizer
    {
        public async Task<Size> GetSizeForImage(string fileName)
        {
            string localPath = System.IO.Path.GetFileNameWithoutExtension(fileName);
            // GetIdentifier returns 0 when no drawable has that name; for example, "photo.png" is
            // looked up as "photo".
            int resId = Xamarin.Forms.Forms.Context.Resources.GetIdentifier(localPath, "drawable", Xamarin.Forms.Forms.Context.PackageName);

            if (resId == 0 && fileName.Contains("http"))
            {
                try {
                    var imageUrl = new Java.Net.URL(fileName);
                    // Downloads and decodes the whole image off the calling thread, then closes
                    // the stream. Any failure falls through to a 0×0 size.
                    var imageBitmap = await Task.Run(() =>
                    {
                        using (var stream = imageUrl.OpenConnection().InputStream)
                            return BitmapFactory.DecodeStream(stream);
                    });
                    double width = imageBitmap.Width;
                    double height = imageBitmap.Height;
                    return new Size(width, height);
                }
                catch (Exception)
                {

                }
            }
            else
            {
                // InJustDecodeBounds fills OutWidth and OutHeight without allocating pixel memory
                // for the bitmap.
                var options = new BitmapFactory.Options
                {
                    InJustDecodeBounds = true
                };
                BitmapFactory.DecodeResource(Xamarin.Forms.Forms.Context.Resources, resId, options);
                return new Size(options.OutWidth, options.OutHeight);
            }

            // Reached only after an exception in the URL branch, including a null bitmap from a
            // stream that could not be decoded.
            return new Size(0, 0);
        }
    }
}
