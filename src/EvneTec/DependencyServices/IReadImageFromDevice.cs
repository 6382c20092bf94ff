/*
 * Declares an asynchronous platform hook that reads bytes from a source.
 */
using System.Threading.Tasks;

namespace EvneTec.Helpers
{
    public interface IReadImageFromDevice
    {
        Task<byte[]> ReadFile(string source);
    }
}
