/*
 * Declares an asynchronous platform hook that saves a file and returns two strings.
 */
using System;
using System.Threading.Tasks;

namespace EvneTec.Helpers
{
    public interface ISaveImageInDevice
    {
        Task<Tuple<string, string>> SaveFile(string source, string imgName);
    }
}
