/*
 * Gives each test a logged-in KNmLiqre against a freshly opened ServidorLiqre, plus helpers to
 * write rows, read rows and drop the session. xUnit builds a new instance per test and disposes it
 * afterwards, so each test opens and aborts its own host on the class's port.
 */
using System;
using System.ServiceModel;
using KNmLiqreBD;
using KNmLiqreWCF;


namespace KNmLiqreBD.Tests
{
    // Hosts the stand-in app server on the test class's own port and logs a KNmLiqre in to it,
    // as the Delphi client does: Set_Appserver, then ProgramLogin.
    public abstract class ConServidor : IDisposable
    {
        protected const string Usuario = "NOMINA";
        private int puerto;
        private ServiceHost host;
        protected KNmLiqre servidor = new KNmLiqre();
        protected object ownerData = null;

        protected ConServidor(int puerto)
        {
            this.puerto = puerto;
            host = ServidorLiqre.Abrir(puerto);
            servidor.Set_Appserver("localhost:" + puerto, "KNmLiqreWCF");
            object datos;
            string error;
            servidor.ProgramLogin(new object[] { Usuario }, out datos, out error);
        }

        protected void PerderSesion()
        {
            // Aborting and reopening the host ends the client's session. The rows kept in
            // ServidorLiqre's static providers stay, but the new session has no user.
            host.Abort();
            host = ServidorLiqre.Abrir(puerto);
        }

        protected static string NuevoProveedor()
        {
            // A unique name keeps tests from seeing each other's rows in the providers that all
            // sessions share.
            return "P" + Guid.NewGuid().ToString("N");
        }

        protected void Escribir(string proveedor, params object[][] filas)
        {
            int errores;
            object delta = Array.ConvertAll(filas, fila => (object)fila);
            servidor.AS_ApplyUpdates(proveedor, delta, 0, out errores, ref ownerData);
        }

        protected object[] Leer(string proveedor, out int recsOut)
        {
            object parametros = DBNull.Value;
            return (object[])servidor.AS_GetRecords(proveedor, -1, out recsOut, 0, null, ref parametros, ref ownerData);
        }

        public void Dispose()
        {
            servidor.Dispose();
            host.Abort();
        }
    }
}
