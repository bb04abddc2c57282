/*
 * Requires implementers to expose a readable and writable Config instance.
 */
namespace FredCK.EvdeLio.FileBrowser
{
    public interface IFileWorkerBase
    {
        Config Config
        {
            get;
            set;
        }
    }
}
