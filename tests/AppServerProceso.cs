using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;

namespace KSoTiconBD.Tests
{
    /// <summary>
    /// Runs the stand-in application server under Mono on a free loopback port.
    /// </summary>
    public class AppServerProceso : IDisposable
    {
        public string Puerto;
        private Process proceso;

        public AppServerProceso()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Puerto = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();
            Iniciar();
        }

        public void Iniciar()
        {
            string exe = typeof(AppServerProceso).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "AppServer").Value;
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\" " + Puerto);
            info.RedirectStandardOutput = true;
            proceso = Process.Start(info);
            // The first line says the host is open; the rest is read so the pipe never fills.
            string linea = proceso.StandardOutput.ReadLine();
            if (linea == null) { throw new IOException("AppServer no inicio en el puerto " + Puerto); }
            proceso.StandardOutput.ReadToEndAsync();
        }

        public void Detener()
        {
            proceso.Kill();
            proceso.WaitForExit();
        }

        public void Dispose()
        {
            Detener();
        }
    }
}
