// Stand-in for Xam.Plugin.Connectivity (not served by any registry): whether this machine has a
// network, as the device would say it.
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
        public static IConnectivity Current { get; } = new MachineConnectivity();

        /// <summary>Set by a test to play a device whose network is off; the machine's state otherwise.</summary>
        public static bool Offline { get; set; }

        class MachineConnectivity : IConnectivity
        {
            public bool IsConnected => !Offline && NetworkInterface.GetIsNetworkAvailable();
        }
    }
}
