using System;
using Xunit;


namespace KNmLiqreBD.Tests
{
    public class IAppServerTests : ConServidor
    {
        public IAppServerTests() : base(8101) { }

        [Fact]
        public void ApplyUpdatesYGetRecordsDevuelvenLasFilas()
        {
            string proveedor = NuevoProveedor();
            Escribir(proveedor, new object[] { 1, "Ana" }, new object[] { 2, "Luis" });

            int recsOut;
            object[] filas = Leer(proveedor, out recsOut);

            Assert.Equal(2, recsOut);
            Assert.Equal(new object[] { 1, "Ana" }, (object[])filas[0]);
            Assert.Equal(new object[] { 2, "Luis" }, (object[])filas[1]);
        }
    }
}
