// Stand-in for the Kactus KNmLiqreWCF application server, a host program that can't be had here.
// It serves ServiceReference.IKNmLiqreWCF over net.tcp from memory: providers are named lists of
// rows shared by all sessions, and each session keeps its user and company. There is no SQL
// engine: a statement is only "select * from NAME" or "delete from NAME".
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Text.RegularExpressions;
using System.Threading;
using KNmLiqreBD.ServiceReference;


namespace KNmLiqreWCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class ServidorLiqre : IKNmLiqreWCF
    {
        private static Dictionary<string, List<object[]>> proveedores = new Dictionary<string, List<object[]>>(StringComparer.OrdinalIgnoreCase);
        private static Dictionary<string, object> parametros = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private string usuario;
        private object empresa;

        #region Servidor
        public static ServiceHost Abrir(int puerto)
        {
            ServiceHost host = new ServiceHost(typeof(ServidorLiqre));
            ServiceEndpoint endpoint = host.AddServiceEndpoint(typeof(IKNmLiqreWCF), new NetTcpBinding(SecurityMode.Transport), "net.tcp://localhost:" + puerto + "/KNmLiqreWCF");
            KactusDiscovery.KnownTypes.Apply(endpoint);
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            int puerto = args.Length > 0 ? int.Parse(args[0]) : 8090;
            ServiceHost host = Abrir(puerto);
            Console.WriteLine("KNmLiqreWCF escuchando en net.tcp://localhost:" + puerto + "/KNmLiqreWCF (Enter para terminar)");
            if (Console.ReadLine() == null)
            {
                Thread.Sleep(Timeout.Infinite);
            }
            host.Close();
        }
        #endregion

        #region Estado
        private void VerificarSesion()
        {
            if (usuario == null)
            {
                throw new FaultException("La sesión no ha iniciado: ejecute ProgramLogin");
            }
        }

        private static List<object[]> Filas(string proveedor)
        {
            List<object[]> filas;
            if (!proveedores.TryGetValue(proveedor ?? "", out filas))
            {
                throw new FaultException("Proveedor desconocido: " + proveedor);
            }
            return filas;
        }

        private static object[] PrimeraFila(IEnumerable<object[]> filas, object primerValor)
        {
            return filas.FirstOrDefault(fila => fila.Length > 0 && Equals(fila[0], primerValor));
        }

        private static int Agregar(string proveedor, object[] fila)
        {
            lock (proveedores)
            {
                if (!proveedores.ContainsKey(proveedor))
                {
                    proveedores[proveedor] = new List<object[]>();
                }
                proveedores[proveedor].Add(fila);
                return proveedores[proveedor].Count;
            }
        }

        private static object[] Ejecutar(string sentencia)
        {
            Match partes = Regex.Match(sentencia ?? "", @"^\s*(select\s+\*|delete)\s+from\s+(\w+)\s*;?\s*$", RegexOptions.IgnoreCase);
            if (!partes.Success)
            {
                throw new FaultException("Sentencia no entendida: " + sentencia);
            }
            lock (proveedores)
            {
                List<object[]> filas = Filas(partes.Groups[2].Value);
                if (partes.Groups[1].Value.ToLowerInvariant() != "delete")
                {
                    return filas.ToArray<object>();
                }
                int borradas = filas.Count;
                filas.Clear();
                return new object[] { borradas };
            }
        }
        #endregion

        #region IAppServer
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            VerificarSesion();
            foreach (object fila in (object[])Delta)
            {
                Agregar(ProviderName, (object[])fila);
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            VerificarSesion();
            object[] filas;
            lock (proveedores)
            {
                filas = string.IsNullOrEmpty(CommandText) ? Filas(ProviderName).ToArray<object>() : Ejecutar(CommandText);
                parametros[ProviderName ?? ""] = Params;
            }
            if (Count > 0 && filas.Length > Count)
            {
                filas = filas.Take(Count).ToArray();
            }
            RecsOut = filas.Length;
            return filas;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            VerificarSesion();
            lock (proveedores)
            {
                return Filas(ProviderName).Where(fila => fila.Length > 0 && Data.Contains(fila[0])).ToArray<object>();
            }
        }

        public object AS_GetProviderNames()
        {
            VerificarSesion();
            lock (proveedores)
            {
                return string.Join(",", proveedores.Keys);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            VerificarSesion();
            lock (proveedores)
            {
                object valor;
                return parametros.TryGetValue(ProviderName ?? "", out valor) ? valor : null;
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            VerificarSesion();
            lock (proveedores)
            {
                return PrimeraFila(Filas(ProviderName), Row);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            VerificarSesion();
            lock (proveedores)
            {
                Ejecutar(CommandText);
                parametros[ProviderName ?? ""] = Params;
            }
        }
        #endregion

        #region IKNmLiqre
        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string nuevoUsuario = pDataIN != null && pDataIN.Length > 0 ? Convert.ToString(pDataIN[0]) : "";
            if (nuevoUsuario == "")
            {
                pDataOUT = new object[0];
                pStError = "El usuario es obligatorio para iniciar sesión";
                return 1;
            }
            usuario = nuevoUsuario;
            pDataOUT = new object[] { usuario, DateTime.Now };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            VerificarSesion();
            pDataOUT = new object[] { usuario, empresa }.Concat(pDataIN).ToArray();
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            VerificarSesion();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            VerificarSesion();
            Agregar("SALIDAS", new object[] { pStCodProg, usuario, DateTime.Now });
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            VerificarSesion();
            lock (proveedores)
            {
                List<object[]> programas;
                if (!proveedores.TryGetValue("PROGRAMAS", out programas))
                {
                    programas = new List<object[]>();
                }
                pDataOUT = new object[pArrPrograma.Length];
                for (int i = 0; i < pArrPrograma.Length; i++)
                {
                    object[] fila = PrimeraFila(programas, pArrPrograma[i]);
                    pDataOUT[i] = fila != null && fila.Length > 1 ? fila[1] : "";
                }
            }
        }

        public int GenerarRMT(object[] pDataIN)
        {
            VerificarSesion();
            return Agregar("RMT", pDataIN);
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            VerificarSesion();
            empresa = pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            VerificarSesion();
            try
            {
                pDataOUT = Ejecutar(Convert.ToString(pDataIN[0]));
                pStError = "";
                return 0;
            }
            catch (FaultException hFault)
            {
                pDataOUT = new object[0];
                pStError = hFault.Message;
                return 1;
            }
        }
        #endregion
    }
}
