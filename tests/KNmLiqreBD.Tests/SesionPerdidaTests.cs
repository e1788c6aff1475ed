using System;
using System.Runtime.InteropServices;
using Xunit;


namespace KNmLiqreBD.Tests
{
    public class SesionPerdidaTests : ConServidor
    {
        public SesionPerdidaTests() : base(8104) { }

        [Fact]
        public void GetRecordsApplyUpdatesYEjecutarSQLReconectan()
        {
            string proveedor = NuevoProveedor();
            Escribir(proveedor, new object[] { 1 });

            PerderSesion();
            int recsOut;
            Assert.Single(Leer(proveedor, out recsOut));

            PerderSesion();
            Escribir(proveedor, new object[] { 2 });

            PerderSesion();
            object datos;
            string error;
            Assert.Equal(0, servidor.EjecutarSQL(new object[] { "select * from " + proveedor }, out datos, out error));
            Assert.Equal(2, ((object[])datos).Length);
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
