/*
 * Declares a per-platform service returning an image file's size.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ElriVia.Helpers
{
    public interface IImageSizer
    {
        Task<Size> GetSizeForImage(string fileName);
    }
}
