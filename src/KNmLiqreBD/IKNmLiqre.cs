/*
 * A COM-visible contract for a client that forwards each call to a remote service. ProgramLogin's
 * return value signals the outcome, and the implementation uses 1 for failure.
 */
using System;
using System.Runtime.InteropServices;


namespace KNmLiqreBD
{
    [ComVisible(true)]
    [Guid("3225FCC6-0067-4651-A738-3DB517EDAB09")]
    public interface IKNmLiqre
    {
        void Set_Appserver(string pStServidor, string pStServicio);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
