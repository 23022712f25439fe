// Stand-in for Microsoft.AppCenter 4.x (namespace Microsoft.AppCenter): there is no App Center here, so starting
// it sends nothing; Push (Microsoft.AppCenter.Push) delivers the device's `push` notifications whether started or not.
using System;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(params Type[] services)
        {
        }
    }
}
