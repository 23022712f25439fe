// Stand-in for Plugin.Permissions 3.x (Plugin.Permissions, Plugin.Permissions.Abstractions): runtime permissions.
// The device grants what is asked: a permission is Unknown until the app requests it, then Granted.
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    /// <summary>
    /// Only Location exists here; the plug-in's enum also has Camera, Storage and others.
    /// </summary>
    public enum Permission
    {
        Location
    }

    public enum PermissionStatus
    {
        Denied,
        Disabled,
        Granted,
        Restricted,
        Unknown
    }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);
        Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission);
        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
    }
}

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        private static readonly IPermissions Implementation = new DevicePermissions();

        public static IPermissions Current => Implementation;
    }

    internal sealed class DevicePermissions : IPermissions
    {
        /// <summary>
        /// Grants are held only in memory here, so a new process starts with nothing granted. The
        /// operating system keeps a user's grants across restarts.
        /// </summary>
        private readonly HashSet<Permission> _granted = new HashSet<Permission>();

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            lock (_granted)
            {
                return Task.FromResult(_granted.Contains(permission) ? PermissionStatus.Granted : PermissionStatus.Unknown);
            }
        }

        // Android answers false until the user has once refused; the device never refuses.
        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission)
        {
            return Task.FromResult(false);
        }

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var results = new Dictionary<Permission, PermissionStatus>();
            lock (_granted)
            {
                foreach (var permission in permissions ?? new Permission[0])
                {
                    _granted.Add(permission);
                    results[permission] = PermissionStatus.Granted;
                }
            }
            return Task.FromResult(results);
        }
    }
}
