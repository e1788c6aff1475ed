/*
 * Exercises each AS_* call of KNmLiqre against ServidorLiqre, each test on its own new provider so
 * rows written by other tests don't interfere.
 */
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

        [Fact]
        public void GetProviderNamesListaElProveedorEscrito()
        {
            string proveedor = NuevoProveedor();
            Escribir(proveedor, new object[] { 1 });

            Assert.Contains(proveedor, ((string)servidor.AS_GetProviderNames()).Split(','));
        }

        [Fact]
        public void GetParamsDevuelveLosUltimosParamsDeGetRecords()
        {
            string proveedor = NuevoProveedor();
            Escribir(proveedor, new object[] { 1 });
            int recsOut;
            object parametros = new object[] { "ANIO", 2026 };
            // An empty CommandText reads the provider's rows as null does. ServidorLiqre stores
            // the Params it receives under the provider name, and AS_GetParams then returns them.
            servidor.AS_GetRecords(proveedor, -1, out recsOut, 0, "", ref parametros, ref ownerData);

            Assert.Equal(new object[] { "ANIO", 2026 }, (object[])servidor.AS_GetParams(proveedor, ref ownerData));
        }

        [Fact]
        public void RowRequestYDataRequestBuscanPorElPrimerValor()
        {
            string proveedor = NuevoProveedor();
            Escribir(proveedor, new object[] { 1, "Ana" }, new object[] { 2, "Luis" }, new object[] { 3, "Eva" });

            // RowRequest returns the first row whose first value equals 2. DataRequest keeps every
            // row whose first value is in {1, 3}, in the order written, so Ana then Eva.
            Assert.Equal(new object[] { 2, "Luis" }, (object[])servidor.AS_RowRequest(proveedor, 2, 0, ref ownerData));
            object[] filas = (object[])servidor.AS_DataRequest(proveedor, new object[] { 1, 3 });
            Assert.Equal(new[] { "Ana", "Eva" }, Array.ConvertAll(filas, fila => ((object[])fila)[1]));
        }

        [Fact]
        public void ExecuteConDeleteVaciaElProveedor()
        {
            string proveedor = NuevoProveedor();
            Escribir(proveedor, new object[] { 1 }, new object[] { 2 });
            object parametros = null;

            // ServidorLiqre's statement pattern ignores case, so upper-case DELETE matches. The
            // provider's list is cleared but stays registered, so the read gives an empty array
            // instead of an unknown-provider fault.
            servidor.AS_Execute(proveedor, "DELETE FROM " + proveedor, ref parametros, ref ownerData);

            int recsOut;
            Assert.Empty(Leer(proveedor, out recsOut));
        }
    }
}
