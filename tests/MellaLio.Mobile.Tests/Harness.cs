// Test harness: a SchoolApi of its own on a free loopback port, and the app started on a fresh
// phone through the Device stand-in, so a test types the lines a user types and reads the screen.
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using MellaLio.Device;

namespace MellaLio.Mobile.Tests;

/// <summary>The app, MAUI and the Essentials are process-wide: tests that start a phone run one at a time.</summary>
[CollectionDefinition("Device", DisableParallelization = true)]
public class DeviceCollection
{
}

public sealed class Harness : IDisposable
{
    readonly string _folder = Directory.CreateTempSubdirectory("mellalio-").FullName;
    readonly Process _server;
    Phone _phone;

    /// <param name="seed">A seed file for the server instead of its own seed.json.</param>
    public Harness(string seed = null)
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var api = Api = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
        listener.Stop();
        Mailbox = Path.Combine(_folder, "mailbox.txt");
        var start = new ProcessStartInfo("dotnet", [Path.Combine(AppContext.BaseDirectory, "SchoolApi.dll"), "--urls", api, "--mailbox", Mailbox, .. seed == null ? Array.Empty<string>() : ["--seed", seed]])
        {
            RedirectStandardOutput = true,
            UseShellExecute = false
        };
        _server = Process.Start(start)!;
        _server.OutputDataReceived += (_, _) => { };
        _server.BeginOutputReadLine();
        using var client = new HttpClient();
        for (var tries = 0; ; tries++)
        {
            try
            {
                client.GetAsync(api + "/countries").Result.Dispose();
                break;
            }
            catch (AggregateException) when (tries < 150)
            {
                Thread.Sleep(100);
            }
        }
        _phone = new Phone(api, Path.Combine(_folder, "phone"));
        Screen = _phone.Show();
    }

    /// <summary>The server's address, for what another student's phone does meanwhile.</summary>
    public string Api { get; }

    /// <summary>The server's mailbox file, where the one-time codes go.</summary>
    public string Mailbox { get; }

    /// <summary>The screen after the last input.</summary>
    public string Screen { get; private set; }

    public string Input(string line) => Screen = _phone.Input(line);

    /// <summary>Registers by the e-mailed one-time code, as a new user does; ends on the Home tab.</summary>
    public string SignIn(string email = "ana.cruz@mlhs.example", string school = "Mella Lio High School", string state = "Texas", string country = "United States")
    {
        Input("tap " + country);
        Input("tap " + state);
        Input("tap " + school);
        Input("type School email address " + email);
        Input("tap Register");
        Input("type Enter code here " + LastCode());
        return Input("tap Continue");
    }

    /// <summary>Closes the app and starts it again on what the phone kept.</summary>
    public string Restart()
    {
        _phone = new Phone(Api, Path.Combine(_folder, "phone"));
        return Screen = _phone.Show();
    }

    /// <summary>The last one-time code the server mailed.</summary>
    public string LastCode() => File.ReadAllLines(Mailbox).Last().Split(' ').Last();

    public void Dispose()
    {
        _server.Kill(true);
        _server.WaitForExit();
        Directory.Delete(_folder, true);
    }
}
