/*
 * Checks how KNmLiqre converts values between its interface and the service: rejected logins,
 * CommandText and Params, DBNull, and server faults, which arrive as COMException.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;


namespace KNmLiqreBD.Tests
{
    public class ReglasTests : ConServidor
    {
        public ReglasTests() : base(8103) { }

        [Fact]
        public void LoginRechazadoYReconexionRechazada()
        {
            object datos;
            string error;
            Assert.Equal(1, servidor.ProgramLogin(new object[] { "" }, out datos, out error));
            Assert.Contains("usuario es obligatorio", error);

            PerderSesion();

            int recsOut;
            COMException ex = Assert.Throws<COMException>(() => Leer(NuevoProveedor(), out recsOut));
            // After the session is lost, the test expects the failing read to carry the same
            // message as the rejected login.
            Assert.Equal(error, ex.Message);
        }

        [Fact]
        public void GetRecordsConvierteCommandTextYParams()
        {
            string proveedor = NuevoProveedor();
            Escribir(proveedor, new object[] { 1 });
            int recsOut;

            object parametros = DBNull.Value;
            Assert.Single((object[])servidor.AS_GetRecords(proveedor, -1, out recsOut, 0, null, ref parametros, ref ownerData));
            // The test expects DBNull Params to reach ServidorLiqre as the array {""}, which
            // AS_GetParams returns, and the caller's variable to be set to an empty string. A
            // plain 5 below arrives as {5}.
            Assert.Equal("", parametros);
            Assert.Equal(new object[] { "" }, (object[])servidor.AS_GetParams(proveedor, ref ownerData));

            parametros = 5;
            servidor.AS_GetRecords(proveedor, -1, out recsOut, 0, null, ref parametros, ref ownerData);
            Assert.Equal("", parametros);
            Assert.Equal(new object[] { 5 }, (object[])servidor.AS_GetParams(proveedor, ref ownerData));
        }

        [Fact]
        public void ApplyUpdatesDevuelveDBNullYDBNullSeEnviaComoVacio()
        {
            string proveedor = NuevoProveedor();
            int errores;
            object delta = new object[] { new object[] { "", "vacio" }, new object[] { 1, "uno" } };

            // ServidorLiqre returns null from AS_ApplyUpdates, and the test expects KNmLiqre to
            // hand it back as DBNull.
            Assert.Equal(DBNull.Value, servidor.AS_ApplyUpdates(proveedor, delta, 0, out errores, ref ownerData));
            // ServidorLiqre keeps the rows whose first value is in Data. Only the row starting
            // with "" comes back, so DBNull was sent as an array holding an empty string.
            object[] filas = (object[])servidor.AS_DataRequest(proveedor, DBNull.Value);
            Assert.Equal(new object[] { "", "vacio" }, (object[])filas[0]);
            Assert.Single(filas);

            object datos;
            Assert.Equal(1, servidor.Generic(DBNull.Value, out datos));
            Assert.Equal("", ((object[])datos)[2]);
        }

        [Fact]
        public void FallosDelServidorLleganComoCOMException()
        {
            int recsOut;
            Assert.Contains("Proveedor desconocido", Assert.Throws<COMException>(() => Leer("NOEXISTE", out recsOut)).Message);

            object parametros = null;
            Assert.Contains("Sentencia no entendida", Assert.Throws<COMException>(() => servidor.AS_Execute("X", "update X", ref parametros, ref ownerData)).Message);

            object datos;
            string error;
            // EjecutarSQL on ServidorLiqre catches its own fault and returns 1 with the message,
            // so no exception reaches the test.
            Assert.Equal(1, servidor.EjecutarSQL(new object[] { "drop table X" }, out datos, out error));
            Assert.Contains("Sentencia no entendida", error);
        }
    }
}
