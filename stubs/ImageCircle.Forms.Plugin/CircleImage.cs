// Stand-in for ImageCircle (not served by any registry): a Forms Image; the round clip is drawn by
// the platform renderer, which the app does not reach.
namespace ImageCircle.Forms.Plugin.Abstractions
{
    public class CircleImage : Xamarin.Forms.Image
    {
    }
}
