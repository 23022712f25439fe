// Stand-in for Xamarin.Essentials: AppInfo, the installed app's build number (Android's version code: the major
// version of the head's assembly, 1 unless the head sets another); SecureStorage, the device's keystore-backed store:
// each value is kept AES-encrypted in a file of its own beside the app's settings (MIROVIO_SETTINGS + ".secure"),
// under a device key kept in another (+ ".key"), so it survives a restart and is never in the settings file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        public static string BuildString =>
            (Xamarin.Forms.Platform.Android.AndroidDevice.Activity?.GetType().Assembly.GetName().Version?.Major ?? 1).ToString();
    }

    public static class SecureStorage
    {
        private static readonly object Gate = new object();

        public static Task<string> GetAsync(string key)
        {
            lock (Gate)
            {
                return Task.FromResult(Load().TryGetValue(key, out var sealedValue) ? Open(sealedValue) : null);
            }
        }

        public static Task SetAsync(string key, string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }
            lock (Gate)
            {
                var values = Load();
                values[key] = Seal(value);
                File.WriteAllLines(PathFor(".secure"), values.Select(pair => pair.Key + "\t" + pair.Value));
            }
            return Task.CompletedTask;
        }

        public static void RemoveAll()
        {
            lock (Gate)
            {
                File.Delete(PathFor(".secure"));
            }
        }

        private static Dictionary<string, string> Load()
        {
            var path = PathFor(".secure");
            return File.Exists(path)
                ? File.ReadAllLines(path).Select(line => line.Split('\t')).ToDictionary(parts => parts[0], parts => parts[1])
                : new Dictionary<string, string>();
        }

        private static string Seal(string value)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = DeviceKey();
                var plain = Encoding.UTF8.GetBytes(value);
                var cipher = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
                return Convert.ToBase64String(aes.IV.Concat(cipher).ToArray());
            }
        }

        private static string Open(string sealedValue)
        {
            var bytes = Convert.FromBase64String(sealedValue);
            using (var aes = Aes.Create())
            {
                aes.Key = DeviceKey();
                aes.IV = bytes.Take(16).ToArray();
                return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(bytes, 16, bytes.Length - 16));
            }
        }

        // The device's key, made on first use.
        private static byte[] DeviceKey()
        {
            var path = PathFor(".key");
            if (!File.Exists(path))
            {
                using (var random = RandomNumberGenerator.Create())
                {
                    var key = new byte[32];
                    random.GetBytes(key);
                    File.WriteAllText(path, Convert.ToBase64String(key));
                }
            }
            return Convert.FromBase64String(File.ReadAllText(path));
        }

        // Beside the app's settings file (MIROVIO_SETTINGS, default ~/.mirovio/settings.json), read at use time.
        private static string PathFor(string suffix)
        {
            var settings = Environment.GetEnvironmentVariable("MIROVIO_SETTINGS");
            if (string.IsNullOrWhiteSpace(settings))
            {
                settings = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".mirovio", "settings.json");
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(settings)));
            return settings + suffix;
        }
    }
}
