/*
 * Declares a platform service that creates a named directory, returning a string.
 */
namespace ElriVia
{
    public interface IDirectory
    {
        string CreateDirectory(string directoryName);
    }
}
