// Stand-in for Plugin.Share 7.x (Plugin.Share, Plugin.Share.Abstractions): opening a web page goes to the
// device's browser, DeviceHost.OpenBrowser, which records the address and prints "[browser] url".
using System;
using System.Threading.Tasks;
using Plugin.Share.Abstractions;
using Xamarin.Forms.Internals;

namespace Plugin.Share.Abstractions
{
    public interface IShare
    {
        Task<bool> OpenBrowser(string url);
    }
}

namespace Plugin.Share
{
    public static class CrossShare
    {
        private static readonly IShare Implementation = new DeviceShare();

        public static IShare Current => Implementation;
    }

    internal sealed class DeviceShare : IShare
    {
        public Task<bool> OpenBrowser(string url)
        {
            if (string.IsNullOrWhiteSpace(url) || !Uri.TryCreate(url, UriKind.Absolute, out _))
            {
                return Task.FromResult(false);
            }
            DeviceHost.OpenBrowser(url);
            return Task.FromResult(true);
        }
    }
}
