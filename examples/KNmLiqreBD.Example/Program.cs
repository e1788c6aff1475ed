/*
 * Runs one client session through a KNmLiqre: point it at the server, log in, pick a company,
 * write two EMPLEADOS rows, read them back, then ask for the server date and run a query. Login
 * must come first. Any COMException ends the run with exit code 1, and the client is disposed on
 * every path.
 */
using System;
using System.Runtime.InteropServices;
using KNmLiqreBD;


namespace KNmLiqreBD.Example
{
    // Does what the Delphi client does with KNmLiqreBD.KNmLiqre: connect, log in, then call it.
    public static class Program
    {
        public static int Main(string[] args)
        {
            string servidor = args.Length > 0 ? args[0] : "localhost:8090";
            string servicio = args.Length > 1 ? args[1] : "KNmLiqreWCF";
            string usuario = args.Length > 2 ? args[2] : "NOMINA";
            KNmLiqre appServer = new KNmLiqre();
            try
            {
                appServer.Set_Appserver(servidor, servicio);
                object datosLogin;
                string error;
                int resultado = appServer.ProgramLogin(new object[] { usuario }, out datosLogin, out error);
                Console.WriteLine("ProgramLogin: " + resultado + " " + error);
                // 1 means the login was rejected, as ServidorLiqre does for an empty user.
                if (resultado == 1)
                {
                    return 1;
                }

                appServer.AsignaEmpresa(new object[] { "EMPRESA01" });
                int errores;
                object ownerData = null;
                object delta = new object[] { new object[] { 1, "Ana Pérez", usuario }, new object[] { 2, "Luis Gómez", usuario } };
                // Writing first also creates the EMPLEADOS provider, which the read below needs:
                // on ServidorLiqre, reading a provider that was never written fails.
                appServer.AS_ApplyUpdates("EMPLEADOS", delta, 0, out errores, ref ownerData);

                int recsOut;
                object parametros = DBNull.Value;
                // Count -1 asks for all rows, since ServidorLiqre trims the result only when Count
                // is positive.
                object[] filas = (object[])appServer.AS_GetRecords("EMPLEADOS", -1, out recsOut, 0, null, ref parametros, ref ownerData);
                Console.WriteLine("AS_GetRecords: RecsOut " + recsOut);
                foreach (object[] fila in filas)
                {
                    Console.WriteLine("  " + string.Join(" | ", fila));
                }

                Console.WriteLine("BuscarFechaServidor: " + appServer.BuscarFechaServidor());

                object resultadoSQL;
                // For a statement ServidorLiqre cannot parse, this gives 1, the message in error
                // and an empty row array, so the loop below prints nothing.
                resultado = appServer.EjecutarSQL(new object[] { "select * from EMPLEADOS" }, out resultadoSQL, out error);
                Console.WriteLine("EjecutarSQL: " + resultado + " " + error);
                foreach (object[] fila in (object[])resultadoSQL)
                {
                    Console.WriteLine("  " + string.Join(" | ", fila));
                }
                return 0;
            }
            catch (COMException ex)
            {
                Console.WriteLine("COMException: " + ex.Message);
                return 1;
            }
            finally
            {
                appServer.Dispose();
            }
        }
    }
}
