/*
 * Checks which KNmLiqre calls recover after the server session is lost. The session is lost by
 * reopening the host, which keeps the stored rows.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;


namespace KNmLiqreBD.Tests
{
    public class SesionPerdidaTests : ConServidor
    {
        public SesionPerdidaTests() : base(8104) { }

        // Under Mono a lost session shows first as a TimeoutException, as a call that timed out does.
        [Fact]
        public void GetRecordsReenviaTrasTiempoAgotadoApplyUpdatesYEjecutarSQLNo()
        {
            string proveedor = NuevoProveedor();
            Escribir(proveedor, new object[] { 1 });

            PerderSesion();
            int recsOut;
            Assert.Single(Leer(proveedor, out recsOut));

            PerderSesion();
            // The test expects ApplyUpdates to fail once with the timeout message and the repeated
            // call to succeed.
            Assert.Contains("El tiempo de inactividad ha sido superado", Assert.Throws<COMException>(() => Escribir(proveedor, new object[] { 2 })).Message);
            Escribir(proveedor, new object[] { 2 });

            PerderSesion();
            object datos;
            string error;
            string sentencia = "select * from " + proveedor;
            Assert.Contains("El tiempo de inactividad ha sido superado", Assert.Throws<COMException>(() => servidor.EjecutarSQL(new object[] { sentencia }, out datos, out error)).Message);
            Assert.Equal(0, servidor.EjecutarSQL(new object[] { sentencia }, out datos, out error));
            // Two rows: the first one and row 2 from the successful retry, so the failed write
            // added nothing.
            Assert.Equal(2, ((object[])datos).Length);
        }

        [Fact]
        public void LoginSinSesionDevuelveError()
        {
            PerderSesion();

            object datos;
            string error;
            // The new host would accept NOMINA and return 0. So the expected 1 shows that
            // ProgramLogin reports the lost channel as an error code instead of reconnecting.
            Assert.Equal(1, servidor.ProgramLogin(new object[] { Usuario }, out datos, out error));
            Assert.NotEqual("", error);
        }

        [Fact]
        public void BuscarFechaServidorNoReconecta()
        {
            PerderSesion();

            COMException ex = Assert.Throws<COMException>(() => servidor.BuscarFechaServidor());
            Assert.Contains("El tiempo de inactividad ha sido superado", ex.Message);
        }
    }
}
