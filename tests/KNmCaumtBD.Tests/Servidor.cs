using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using KNmCaumtServer;

namespace KNmCaumtBD.Tests
{
    /// <summary>
    /// The stand-in server on 127.0.0.1 at a port that the system gives, and callers that join it
    /// as the COM caller does: Set_Appserver, then ProgramLogin.
    /// </summary>
    public class Servidor : IDisposable
    {
        public readonly string Puerto;
        public ServiceHost Host;

        public Servidor()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Puerto = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();
            Host = ServidorKNmCaumt.Abrir("127.0.0.1", Puerto);
        }

        public KNmCaumt Conectar()
        {
            KNmCaumt cliente = new KNmCaumt();
            cliente.Set_Appserver("127.0.0.1", Puerto);
            return cliente;
        }

        public KNmCaumt Cliente()
        {
            KNmCaumt cliente = Conectar();
            object datos;
            string error;
            cliente.ProgramLogin(new object[] { "ana", "clave" }, out datos, out error);
            return cliente;
        }

        public void Dispose()
        {
            Host.Close();
        }
    }
}
