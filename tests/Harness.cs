/*
 * Sets up what the tests run against. SwcApi runs the built SwcApi.dll with dotnet on a loopback
 * port and collects the OTPs it prints. Phone starts MainActivity against that URL in its own data
 * folder, and Setting holds an environment variable until disposed. Because EVNETEC_API_URL is
 * process-wide, the assembly attribute runs the tests one at a time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using EvneTec.Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EvneTec.Tests
{
    // The SWC API stand-in, started as the README starts it, on a free loopback port.
    public sealed class SwcApi : IDisposable
    {
        readonly Process process;
        readonly Dictionary<string, string> otps = new Dictionary<string, string>();

        /// <summary>
        /// A port of 0 takes a free loopback port; passing a known port restarts an API where an
        /// app already points.
        /// </summary>
        public SwcApi(string dataFile = null, int port = 0)
        {
            Port = port == 0 ? FreePort() : port;
            var bin = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/'));
            // Runs the SwcApi build whose configuration and target folder names match the last two
            // folders of the tests' own output directory.
            var dll = Path.Combine(Repo.Root, "stubs", "SwcApi", "bin", bin.Parent.Name, bin.Name, "SwcApi.dll");
            var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
            start.ArgumentList.Add(dll);
            start.ArgumentList.Add(Port.ToString());
            if (dataFile != null)
                start.ArgumentList.Add(dataFile);
            process = Process.Start(start);
            // Lines of the form "OTP <number> <code>" record the code per number, with later ones
            // replacing earlier ones; the handler is attached before BeginOutputReadLine, so no
            // line is missed.
            process.OutputDataReceived += (s, e) =>
            {
                var parts = (e.Data ?? "").Split(' ');
                if (parts.Length == 3 && parts[0] == "OTP")
                    lock (otps) otps[parts[1]] = parts[2];
            };
            process.BeginOutputReadLine();
            // Polls with a TCP connect every 50 ms; the filter stops catching once about 20 s of
            // sleeps have passed or the process has exited, and the SocketException then leaves
            // the constructor.
            for (var waited = 0; ; waited += 50)
            {
                try { using (new TcpClient("127.0.0.1", Port)) return; }
                catch (SocketException) when (waited < 20000 && !process.HasExited) { Thread.Sleep(50); }
            }
        }

        public int Port { get; }

        public string Url => "http://127.0.0.1:" + Port + "/api/";

        // The last OTP the API sent to the number (its standard output stands in for the SMS).
        public string Otp(string mobileNumber)
        {
            lock (otps) return otps.TryGetValue(mobileNumber, out var otp) ? otp : null;
        }

        public static string DataFile => Path.Combine(Repo.Root, "stubs", "SwcApi", "data.json");

        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Reads the port the OS assigned to the listener bound at port 0, then releases it for
            // the API.
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            // Kills the whole process tree and waits, so a second Dispose only waits again.
            if (!process.HasExited)
                process.Kill(true);
            process.WaitForExit();
        }
    }

    // The app on the phone, started exactly as the host starts it, on its own data folder.
    public sealed class Phone : IDisposable
    {
        public Phone(SwcApi api, string dataFolder = null)
        {
            Environment.SetEnvironmentVariable("EVNETEC_API_URL", api.Url);
            // A fresh temp folder unless one is passed in; passing an earlier phone's folder
            // starts the app on that phone's stored data.
            DataFolder = dataFolder ?? Directory.CreateTempSubdirectory("evnetec-").FullName;
            App = new MainActivity(DataFolder);
            App.Start();
        }

        public MainActivity App { get; }

        public string DataFolder { get; }

        public string LogIn(SwcApi api, string mobileNumber = "9876543210")
        {
            App.Type("MobileNumber", mobileNumber);
            App.Tap("Button1");
            // The OTP is read from the API's output only after Button1 is tapped.
            App.Type("OTP", api.Otp(mobileNumber));
            return App.Do("tap Button2");
        }

        // Home -> Feasibility -> category -> file -> the file's page (a button on its details).
        public void OpenFile(int category, int file, string page)
        {
            App.Tap("btnFeasibility");
            App.Choose("ItemsListView", category);
            App.Choose("ItemsListView", file);
            App.Tap(page);
        }

        public void Dispose() => App.Dispose();
    }

    // A setting (environment variable) for the span of a test.
    public sealed class Setting : IDisposable
    {
        readonly string name;

        public Setting(string name, string value)
        {
            this.name = name;
            Environment.SetEnvironmentVariable(name, value);
        }

        /// <summary>
        /// Removes the variable rather than restoring any earlier value.
        /// </summary>
        public void Dispose() => Environment.SetEnvironmentVariable(name, null);
    }

    static class Repo
    {
        public static readonly string Root = Find(AppContext.BaseDirectory);

        /// <summary>
        /// Walks up from the test output folder until one holds EvneTec.sln; Root is computed once,
        /// when Repo is first used.
        /// </summary>
        static string Find(string dir) => File.Exists(Path.Combine(dir, "EvneTec.sln")) ? dir : Find(Path.GetDirectoryName(dir.TrimEnd('/')));
    }
}
