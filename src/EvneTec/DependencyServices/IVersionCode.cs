/*
 * Declares a platform hook that exposes the app version as a string.
 */
using System;

namespace EvneTec.Helpers
{
    public interface IVersionCode
    {
        string Version { get; }
    }
}
