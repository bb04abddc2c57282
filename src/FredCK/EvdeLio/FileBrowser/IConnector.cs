/*
 * Maps a resource type and folder path to a URL string.
 */
namespace FredCK.EvdeLio.FileBrowser
{
    internal interface IConnector
    {
        string GetUrlFromPath(string resourceType, string folderPath);
    }
}
