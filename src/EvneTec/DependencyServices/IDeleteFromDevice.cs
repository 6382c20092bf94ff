/*
 * Declares a platform hook that deletes the file at a given source path.
 */
namespace EvneTec.Helpers
{
    public interface IDeleteFromDevice
    {
        void DeleteFile(string source);
    }
}
