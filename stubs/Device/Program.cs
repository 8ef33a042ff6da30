// Device stand-in: runs the app on this machine as a text phone.
//   dotnet run --project stubs/Device -- [--api URL] [--data FOLDER]
// Input lines (keyboard or a piped file): tap TEXT, type FIELD TEXT, back, tab TITLE, scan TEXT,
// beacon MAJOR, location LAT LON, deny PERMISSION, quit.
using MellaLio.Device;

var api = Phone.DefaultApi;
var data = Path.Combine(AppContext.BaseDirectory, "phone-data");
for (var i = 0; i + 1 < args.Length; i += 2)
{
    if (args[i] == "--api") api = args[i + 1];
    else if (args[i] == "--data") data = args[i + 1];
}

var phone = new Phone(api, data);
Console.WriteLine(phone.Show());
while (Console.ReadLine() is { } line && line.Trim() != "quit")
{
    // An empty line looks at the screen again (what timers and replies have changed meanwhile).
    if (line.Trim().Length == 0) { Console.WriteLine(phone.Show()); continue; }
    // A piped line is shown, as a typed one is.
    if (Console.IsInputRedirected) Console.WriteLine("> " + line.Trim());
    Console.WriteLine(phone.Input(line));
}
