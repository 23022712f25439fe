// Stand-in for Xam.Plugin.Connectivity 3.x (Plugin.Connectivity, Plugin.Connectivity.Abstractions): whether the
// device is online, as the device reports it (DeviceHost.IsOnline: the machine's network state, or no network
// when MIROVIO_OFFLINE=1), asked afresh on every read.
using Plugin.Connectivity.Abstractions;
using Xamarin.Forms.Internals;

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
        private static readonly IConnectivity Implementation = new DeviceConnectivity();

        public static IConnectivity Current => Implementation;
    }

    internal sealed class DeviceConnectivity : IConnectivity
    {
        public bool IsConnected => DeviceHost.IsOnline;
    }
}
