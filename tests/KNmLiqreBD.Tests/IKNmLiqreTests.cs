/*
 * Exercises KNmLiqre's own operations on a logged-in session: login, SQL, Generic, the server
 * date, the SALIDAS, PROGRAMAS and RMT providers, and closing the channel.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;


namespace KNmLiqreBD.Tests
{
    public class IKNmLiqreTests : ConServidor
    {
        public IKNmLiqreTests() : base(8102) { }

        [Fact]
        public void ProgramLoginDevuelveElUsuario()
        {
            object datos;
            string error;

            // A second login on the same session replaces the user. ServidorLiqre answers with the
            // user first and its current time second.
            Assert.Equal(0, servidor.ProgramLogin(new object[] { "ANALISTA" }, out datos, out error));
            Assert.Equal("ANALISTA", ((object[])datos)[0]);
        }

        [Fact]
        public void EjecutarSQLDevuelveLasFilasDelSelect()
        {
            string proveedor = NuevoProveedor();
            Escribir(proveedor, new object[] { 1, "Ana" });
            object datos;
            string error;

            Assert.Equal(0, servidor.EjecutarSQL(new object[] { "select * from " + proveedor }, out datos, out error));
            Assert.Equal(new object[] { 1, "Ana" }, (object[])((object[])datos)[0]);
        }

        [Fact]
        public void GenericLlevaUsuarioEmpresaYValores()
        {
            servidor.AsignaEmpresa(new object[] { "EMPRESA01" });
            object datos;

            // Generic returns how many values were passed, 2 here, and puts the session's user and
            // company ahead of them.
            Assert.Equal(2, servidor.Generic(new object[] { "A", 7 }, out datos));
            Assert.Equal(new object[] { Usuario, "EMPRESA01", "A", 7 }, (object[])datos);
        }

        [Fact]
        public void BuscarFechaServidorDevuelveLaFechaDelServidor()
        {
            Assert.InRange(servidor.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidasDejaUnaFilaEnSalidas()
        {
            // SALIDAS is shared by every session, so a unique code is written and then found by
            // its first value.
            string programa = NuevoProveedor();

            servidor.ActualizarSalidas(programa);

            object fila = servidor.AS_RowRequest("SALIDAS", programa, 0, ref ownerData);
            Assert.Equal(Usuario, ((object[])fila)[1]);
        }

        [Fact]
        public void BuscarPathProgramaArregloDevuelveLasRutas()
        {
            string codigo = NuevoProveedor();
            Escribir("PROGRAMAS", new object[] { codigo, "C:\\Kactus\\" + codigo + ".exe" });
            object rutas;

            // Each code maps to the second value of the first PROGRAMAS row starting with it, and
            // a code with no row gives an empty string.
            servidor.BuscarPathProgramaArreglo(new object[] { codigo, "NOEXISTE" }, "", "U", Usuario, out rutas);

            Assert.Equal(new object[] { "C:\\Kactus\\" + codigo + ".exe", "" }, (object[])rutas);
        }

        [Fact]
        public void GenerarRMTCreceUnoPorLlamada()
        {
            // RMT is shared and other tests add to it, so only the step between two calls is
            // fixed: each call returns the row count after adding.
            int primera = servidor.GenerarRMT(new object[] { "RMT", 1 });

            Assert.Equal(primera + 1, servidor.GenerarRMT(new object[] { "RMT", 2 }));
        }

        [Fact]
        public void DisposeCierraElCanal()
        {
            servidor.Dispose();

            Assert.Throws<COMException>(() => servidor.BuscarFechaServidor());
        }
    }
}
