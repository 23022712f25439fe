using System.Text.RegularExpressions;
using MiroVio.Backend;
using MiroVio.Droid;
using Microsoft.AspNetCore.Builder;
using Xamarin.Forms.Platform.Android;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace MiroVio.Tests
{
    // The app as a user runs it: the server stand-in on a free loopback port, the Android head started by the
    // device stand-in, and the device's commands. One phone at a time.
    public sealed class Phone : IDisposable
    {
        private readonly WebApplication _server;
        private readonly string _settings = Path.Combine(Path.GetTempPath(), $"mirovio-{Guid.NewGuid():N}.json");

        public Phone(string platform = "Android")
        {
            (_server, Server) = BackendServer.Start();
            // These variables are process-wide, which is why tests never run in parallel. They are
            // set before Start so the app reads this phone's server, settings file and platform.
            Environment.SetEnvironmentVariable("MIROVIO_SERVER", Server);
            Environment.SetEnvironmentVariable("MIROVIO_SETTINGS", _settings);
            Environment.SetEnvironmentVariable("MIROVIO_OFFLINE", "0");
            Environment.SetEnvironmentVariable("MIROVIO_PLATFORM", platform);
            Start();
        }

        public string Server { get; }

        public string Screen { get; private set; }

        // Starts the app again as a new process would: nothing kept in memory, the settings file kept.
        public string Start()
        {
            App.Reset();
            return Screen = AndroidDevice.Start(typeof(MainActivity));
        }

        // The server goes down; the app stays up.
        public void StopServer()
        {
            _server.StopAsync().Wait();
        }

        public string Do(string command)
        {
            return Screen = AndroidDevice.Run(command);
        }

        // The number of the first screen line holding the text.
        public int Number(string text)
        {
            foreach (string line in Screen.Split('\n'))
            {
                // Only numbered lines such as "  3. [button] Sign In" can be targeted. The text is
                // matched against what follows the number.
                Match match = Regex.Match(line, @"^\s*(\d+)\. (.*)$");
                if (match.Success && match.Groups[2].Value.Contains(text))
                {
                    // When several lines hold the text, the first one wins.
                    return int.Parse(match.Groups[1].Value);
                }
            }
            throw new InvalidOperationException($"No line holds \"{text}\" on the screen:\n{Screen}");
        }

        public string Tap(string text)
        {
            return Do($"tap {Number(text)}");
        }

        public string Type(string text, string value)
        {
            return Do($"type {Number(text)} {value}");
        }

        public string Pick(string text, string item)
        {
            return Do($"pick {Number(text)} {item}");
        }

        public string Date(string text, DateTime date)
        {
            return Do($"date {Number(text)} {date:yyyy-MM-dd}");
        }

        public void Dispose()
        {
            AndroidDevice.Stop();
            _server.StopAsync().Wait();
            // Removes the settings file and every file whose name begins with its name.
            foreach (string file in Directory.GetFiles(Path.GetDirectoryName(_settings), Path.GetFileName(_settings) + "*"))
            {
                File.Delete(file);
            }
        }
    }
}
