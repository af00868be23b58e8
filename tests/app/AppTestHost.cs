using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using IdentityModel.OidcClient.Browser;
using MvvmCross;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;
using SyvaTro.Api.Range.Abstractions.Extensions;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Host;
using SyvaTro.DrivingRangeApp.Platforms.Console;
using SyvaTro.DrivingRangeApp.Services;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.Tests.App
{
    /// <summary>
    /// Starts the app as the console host does (Program, ConsoleHost, the app's Setup and the
    /// platform stand-ins) in a fresh data folder, optionally against the stand-in server started on
    /// a free loopback port with a seed file, and types lines into the host: commands, "set", "back"
    /// and the answers to open dialogs.
    /// </summary>
    public sealed class AppTestHost : IAsyncDisposable
    {
        public static readonly TimeSpan Patience = TimeSpan.FromSeconds(20);
        private static readonly string AppTests = Folder();
        private readonly ScriptReader _input = new ScriptReader();
        private readonly LockedWriter _output = new LockedWriter();
        private readonly string _previousDataFolder = Environment.GetEnvironmentVariable(Program.DataDirectoryVariable);
        private readonly string _previousHome = Environment.GetEnvironmentVariable("HOME");
        private Process _server;
        private Task _host = Task.CompletedTask;

        private AppTestHost()
        {
        }

        public string DataFolder { get; } = Path.Combine(Path.GetTempPath(), "syvatro-app-" + Path.GetRandomFileName());

        /// <summary>
        /// The stand-in server's base URL; a closed loopback port when none was started.
        /// </summary>
        public Uri ServerUrl { get; private set; } = new Uri("http://127.0.0.1:1/");

        /// <summary>
        /// All the host printed: screens, dialogs, "(failed) ..." lines.
        /// </summary>
        public string Output => _output.ToString();

        public IMvxViewModel Current => ((ConsolePresenter)Resolve<IMvxViewPresenter>()).Current;

        /// <param name="seed">A seed file, relative to tests/app, for the stand-in server; the default seed when null.</param>
        /// <param name="server">False starts no server.</param>
        /// <param name="settings">Sets the app's settings before it starts, as the host's Program sets the URLs.</param>
        /// <param name="changeSeed">Changes the seed before the server reads it, e.g. to grant the account a membership.</param>
        public static async Task<AppTestHost> StartAsync(string seed = null, bool server = true, Action<SettingsService> settings = null, Action<JsonObject> changeSeed = null)
        {
            var app = new AppTestHost();
            // A fresh app talks through the default shared client; the client library tests swap it.
            HttpExtensions.ResetHttpClient();
            try
            {
                if (server)
                {
                    await app.StartServerAsync(seed == null ? null : Path.Combine(AppTests, seed), changeSeed);
                }

                await app.StartAppAsync(settings);
                return app;
            }
            catch
            {
                await app.DisposeAsync();
                throw;
            }
        }

        public T Resolve<T>() where T : class => Mvx.IoCProvider.Resolve<T>();

        /// <summary>
        /// Types a line into the host and waits until the host has settled it (the work ended or
        /// a dialog waits); gives what the host printed meanwhile.
        /// </summary>
        public async Task<string> Send(string line)
        {
            var start = _output.Length;
            var settled = _input.NextRead;
            _input.Lines.Writer.TryWrite(line);
            await settled.WaitAsync(Patience + Patience);
            return Output.Substring(start);
        }

        /// <summary>
        /// Signs in through the app's login service, typing the name and password into the
        /// sign-in page stand-in; the seed's golfer by default.
        /// </summary>
        public async Task SignInAsync(string userName = "golfer@example.com", string password = "range-golfer-1")
        {
            var signIn = Resolve<ILoginService>().SignInAsync(Resolve<IBrowser>());
            await Answer(userName);
            await Answer(password);
            if (await signIn != SignInResult.Ok)
            {
                throw new InvalidOperationException("The sign-in failed.");
            }
        }

        /// <summary>
        /// Waits until a dialog or the sign-in page asks, then answers it with the line.
        /// </summary>
        public async Task<string> Answer(string line)
        {
            await WaitUntil(() => Resolve<PlatformConsole>().HasQuestion);
            return await Send(line);
        }

        public async Task<T> WaitFor<T>(TimeSpan? timeout = null) where T : class, IMvxViewModel
        {
            await WaitUntil(() => Current is T, timeout);
            return (T)Current;
        }

        public static async Task WaitUntil(Func<bool> condition, TimeSpan? timeout = null)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.Elapsed > (timeout ?? Patience))
                {
                    throw new TimeoutException("The condition did not come true in time.");
                }

                await Task.Delay(50);
            }
        }

        /// <summary>
        /// Quits the app and starts it again on the same data folder and server.
        /// </summary>
        public async Task RestartAsync(Action<SettingsService> settings = null)
        {
            await QuitAsync();
            await StartAppAsync(settings);
        }

        public async ValueTask DisposeAsync()
        {
            await QuitAsync();
            if (_server != null && !_server.HasExited)
            {
                _server.Kill(true);
            }

            _server?.Dispose();
            Environment.SetEnvironmentVariable(Program.DataDirectoryVariable, _previousDataFolder);
            Environment.SetEnvironmentVariable("HOME", _previousHome);
            try
            {
                Directory.Delete(DataFolder, true);
            }
            catch (IOException)
            {
            }
        }

        private async Task StartAppAsync(Action<SettingsService> settings)
        {
            Environment.SetEnvironmentVariable(Program.DataDirectoryVariable, DataFolder);
            Environment.SetEnvironmentVariable("HOME", DataFolder);
            Directory.CreateDirectory(DataFolder);
            settings?.Invoke(new SettingsService());
            var started = _input.NextRead;
            var url = "=" + ServerUrl.AbsoluteUri;
            _host = Program.RunAsync(new[] { "--DataDir=" + DataFolder, "--SiteBaseUrl" + url, "--CloudAPIBaseUrl" + url, "--CloudLoginBaseUrl" + url, "--PortalBaseUrl" + url }, _input, _output);
            if (await Task.WhenAny(started, _host) == _host)
            {
                await _host;
            }
        }

        private async Task QuitAsync()
        {
            if (!_host.IsCompleted)
            {
                Resolve<PlatformConsole>().DismissAll();
                _input.Lines.Writer.TryWrite("quit");
                await _host.WaitAsync(Patience);
            }
        }

        private async Task StartServerAsync(string seed, Action<JsonObject> changeSeed)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            ServerUrl = new Uri($"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/");
            listener.Stop();
            var dll = Path.Combine(AppContext.BaseDirectory, "RangeServer.dll");
            dll = File.Exists(dll) ? dll : Path.Combine(AppTests, "../../stubs/RangeServer/bin/Debug/net10.0/RangeServer.dll");
            if (changeSeed != null)
            {
                var changed = JsonNode.Parse(File.ReadAllText(seed ?? Path.Combine(Path.GetDirectoryName(dll), "seed.json"))).AsObject();
                changeSeed(changed);
                Directory.CreateDirectory(DataFolder);
                seed = Path.Combine(DataFolder, "seed.json");
                File.WriteAllText(seed, changed.ToJsonString());
            }

            var start = new ProcessStartInfo("dotnet")
            {
                ArgumentList = { dll, "--urls", ServerUrl.AbsoluteUri.TrimEnd('/') },
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            if (seed != null)
            {
                start.ArgumentList.Add("--seed");
                start.ArgumentList.Add(seed);
            }

            _server = Process.Start(start);
            _server.OutputDataReceived += (sender, e) => { };
            _server.ErrorDataReceived += (sender, e) => { };
            _server.BeginOutputReadLine();
            _server.BeginErrorReadLine();
            using var client = new HttpClient();
            await WaitUntil(() => _server.HasExited || client.GetAsync(new Uri(ServerUrl, "api")).ContinueWith(t => t.IsCompletedSuccessfully && t.Result.IsSuccessStatusCode).Result);
            if (_server.HasExited)
            {
                throw new InvalidOperationException("The stand-in server did not start.");
            }
        }

        private static string Folder([CallerFilePath] string path = null) => Path.GetDirectoryName(path);

        /// <summary>
        /// The host's input: the lines the test types; each read tells that the line before has
        /// been settled.
        /// </summary>
        private sealed class ScriptReader : TextReader
        {
            private TaskCompletionSource _read = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);

            public Channel<string> Lines { get; } = Channel.CreateUnbounded<string>();

            public Task NextRead => Volatile.Read(ref _read).Task;

            public override async Task<string> ReadLineAsync()
            {
                Interlocked.Exchange(ref _read, new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously)).SetResult();
                return await Lines.Reader.ReadAsync();
            }
        }

        private sealed class LockedWriter : StringWriter
        {
            public int Length
            {
                get
                {
                    lock (this)
                    {
                        return GetStringBuilder().Length;
                    }
                }
            }

            public override void Write(char value)
            {
                lock (this)
                {
                    base.Write(value);
                }
            }

            public override void Write(string value)
            {
                lock (this)
                {
                    base.Write(value);
                }
            }

            public override string ToString()
            {
                lock (this)
                {
                    return base.ToString();
                }
            }
        }
    }
}
