// Start of the server stand-in:
//   dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080 --db FILE
using System;
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Hosting;

var url = "http://127.0.0.1:5080";
var db = Path.Combine(Path.GetTempPath(), "talsavex-server.db");
for (int i = 0; i + 1 < args.Length; i++)
{
    if (args[i] == "--urls") url = args[i + 1];
    else if (args[i] == "--db") db = args[i + 1];
}
var app = TalsaVex.Server.ServerHost.Start(url, db);
Console.WriteLine("Server stand-in on " + string.Join(", ", app.Urls) + ", database " + Path.GetFullPath(db));
app.WaitForShutdown();
