// Stand-in for Xam.Plugin.Connectivity (CrossConnectivity): connected while a network interface is up, not in airplane mode.
using System;
using System.Linq;
using System.Net.NetworkInformation;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity.Abstractions
{
    public interface IConnectivity
    {
        bool IsConnected { get; }
    }
}

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static IConnectivity Current { get; } = new Connectivity();

        sealed class Connectivity : IConnectivity
        {
            // EVNETEC_AIRPLANE=1 is airplane mode; loopback counts (the API runs on this machine).
            public bool IsConnected =>
                Environment.GetEnvironmentVariable("EVNETEC_AIRPLANE") != "1"
                && NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up);
        }
    }
}
