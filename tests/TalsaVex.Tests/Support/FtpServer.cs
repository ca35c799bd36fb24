// Debian's pyftpdlib, started for a test on a free loopback port over a folder of its own, with
// TALSAVEX_FTP pointing the app's FTPConnect at it.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace TalsaVex.Tests
{
    public sealed class FtpServer : IDisposable
    {
        public readonly string Dir;
        readonly Process process;

        public FtpServer(string dir = null)
        {
            Dir = Directory.CreateDirectory(dir ?? Path.Combine(Path.GetTempPath(), "talsavex-ftp-" + Guid.NewGuid().ToString("N"), "ftp")).FullName;
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            process = Process.Start("/usr/bin/python3", $"-m pyftpdlib -i 127.0.0.1 -p {port} -w -d {Dir} -u user -P pass");
            for (int i = 0; i < 100; i++)
            {
                try { using var c = new TcpClient("127.0.0.1", port); break; }
                catch (SocketException) { Thread.Sleep(100); }
            }
            Environment.SetEnvironmentVariable("TALSAVEX_FTP", $"ftp://user:pass@127.0.0.1:{port}/");
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
        }
    }
}
