// Stand-in for Plugin.Connectivity (CrossConnectivity): the stand-in device is always online;
// whether the server answers is for the app's own requests to find out.
namespace Plugin.Connectivity.Abstractions
{
    public interface IConnectivity
    {
        bool IsConnected { get; }
    }
}

namespace Plugin.Connectivity
{
    using Plugin.Connectivity.Abstractions;

    public static class CrossConnectivity
    {
        public static IConnectivity Current { get; } = new HostConnectivity();

        sealed class HostConnectivity : IConnectivity
        {
            public bool IsConnected => true;
        }
    }
}
