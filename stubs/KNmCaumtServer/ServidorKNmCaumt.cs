// Stand-in for the KNmCaumt application server, which is not in this repository and can't be had.
// It hosts the library's own contract IKNmCaumtWCF over net.tcp and computes each answer from the
// call's arguments and the session: rows are kept in memory, no SQL runs and nothing is stored.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading;
using KNmCaumtBD.ServiceReference;

namespace KNmCaumtServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class ServidorKNmCaumt : IKNmCaumtWCF
    {
        /// <summary>
        /// Each provider's rows, shared by all sessions.
        /// </summary>
        private static readonly Dictionary<string, List<string>> filas = new Dictionary<string, List<string>>();
        private string usuario;
        private object empresa;

        public static void Main(string[] args)
        {
            ServiceHost host = Abrir(args[0], args[1]);
            Console.WriteLine("Escuchando en " + host.Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Opens the service at net.tcp://host:port/IKNmCaumtWCF and returns its host.
        /// </summary>
        public static ServiceHost Abrir(string host, string port)
        {
            ServiceHost serviceHost = new ServiceHost(typeof(ServidorKNmCaumt));
            serviceHost.AddServiceEndpoint(typeof(IKNmCaumtWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://" + host + ":" + port + "/IKNmCaumtWCF");
            serviceHost.Open();
            return serviceHost;
        }

        /// <summary>
        /// Every call but ProgramLogin needs a login in its session.
        /// </summary>
        private void Sesion()
        {
            if (usuario == null)
            {
                throw new FaultException("Sesion no iniciada");
            }
        }

        private static string[] Leer(object paquete)
        {
            return Encoding.UTF8.GetString((byte[])paquete).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private static byte[] Paquete(IEnumerable<string> lineas)
        {
            return Encoding.UTF8.GetBytes(string.Join("\n", lineas));
        }

        /// <summary>
        /// The provider's rows; the caller holds the lock on filas.
        /// </summary>
        private static List<string> Filas(string proveedor)
        {
            List<string> lista;
            if (!filas.TryGetValue(proveedor, out lista))
            {
                lista = new List<string>();
                filas[proveedor] = lista;
            }
            return lista;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Sesion();
            lock (filas)
            {
                Filas(ProviderName).AddRange(Leer(Delta));
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Sesion();
            List<string> encontradas;
            lock (filas)
            {
                encontradas = Filas(ProviderName).Where(f => f.Contains(CommandText)).ToList();
            }
            if (Count != -1)
            {
                encontradas = encontradas.Take(Count).ToList();
            }
            RecsOut = encontradas.Count;
            OwnerData = string.Join(",", Params);
            return Paquete(encontradas);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Sesion();
            return string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            Sesion();
            lock (filas)
            {
                return string.Join(",", filas.Where(p => p.Value.Count > 0).Select(p => p.Key));
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Sesion();
            lock (filas)
            {
                return Filas(ProviderName).Count;
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Sesion();
            string inicio = Encoding.UTF8.GetString((byte[])Row);
            string fila;
            lock (filas)
            {
                fila = Filas(ProviderName).FirstOrDefault(f => f.StartsWith(inicio));
            }
            return fila == null ? null : Paquete(new[] { fila });
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Sesion();
            lock (filas)
            {
                Params = Filas(ProviderName).RemoveAll(f => f.Contains(CommandText));
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string usuarioIN = pDataIN[0] as string;
            if (string.IsNullOrEmpty(usuarioIN))
            {
                pDataOUT = new object[0];
                pStError = "Usuario vacio";
                return 1;
            }
            usuario = usuarioIN;
            pDataOUT = new object[] { usuario };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Sesion();
            pDataOUT = pDataIN.Reverse().ToArray();
            return pDataOUT.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Sesion();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Sesion();
            Console.WriteLine("ActualizarSalidas: " + pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Sesion();
            pDataOUT = pArrPrograma.Select(p => (object)(empresa + "/" + p + ".exe")).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Sesion();
            Console.WriteLine("GenerarRMT: " + string.Join(",", pDataIN));
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Sesion();
            empresa = pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Sesion();
            string sql = pDataIN[0] as string;
            if (string.IsNullOrEmpty(sql))
            {
                pDataOUT = new object[0];
                pStError = "Texto SQL vacio";
                return 1;
            }
            Console.WriteLine("EjecutarSQL: " + sql);
            pDataOUT = pDataIN.Skip(1).ToArray();
            pStError = "";
            return 0;
        }
    }
}
