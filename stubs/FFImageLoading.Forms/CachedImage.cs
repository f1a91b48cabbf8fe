// Stand-in for Xamarin.FFImageLoading.Forms (not served by any registry): CachedImage is the Forms
// Image, which already loads and caches URI sources; the app sets only Source, Aspect and the
// View members on it.
namespace FFImageLoading.Forms
{
    public class CachedImage : Xamarin.Forms.Image
    {
    }
}
