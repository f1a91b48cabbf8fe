/*
 * Declares a platform service that shows a short text message.
 */
namespace ElriVia
{
    public interface Toast
    {
        void Show(string message);
    }
}
