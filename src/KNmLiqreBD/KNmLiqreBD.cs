/*
 * A COM-visible client that forwards every member to a WCF service channel. On the way in, it
 * turns COM values such as DBNull or untyped objects into the object[] arrays the service contract
 * expects, and it turns WCF exceptions into COMException. Set_Appserver must run first because it
 * builds the channel, and ProgramLogin should follow, since it stores the login input. On a
 * CommunicationException, several members call InicializaServer, which rebuilds the channel from
 * the stored server names, replays that login, and then retries the call once. The other members
 * report the failure with the inactivity message instead.
 */
using System;
using System.ServiceModel;
using System.Runtime.InteropServices;


namespace KNmLiqreBD
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("6C8A222E-580B-4131-B49D-08EF91634026")]
    [ProgId("KNmLiqreBD.KNmLiqre")]
    [ComVisible(true)]
    public class KNmLiqre : IKNmLiqre, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Set_Appserver builds this channel, and it stays null until then. A call made earlier
        /// reaches the general catch and becomes a COMException naming NullReferenceException.
        /// </summary>
        private ServiceReference.IKNmLiqreWCF com;
        /// <summary>
        /// Holds the input of the last ProgramLogin so that InicializaServer can repeat the same
        /// login on a new channel.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Receives the outputs of a replayed login. Only g_Txterror is read, and it becomes the
        /// COMException text when that login returns 1.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// The server and service names from the last Set_Appserver, kept so that a reconnect
        /// targets the same endpoint.
        /// </summary>
        private string g_servidor;
        private string g_servicio;

        /// <summary>
        /// Appended to an exception type name. The AS_ members and Generic join them with no space,
        /// giving for example "System.TimeoutExceptionEl tiempo...". The remaining members put two
        /// spaces between them.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";


        public KNmLiqre() { }

        /// <summary>
        /// Builds a new channel before logging in, because ProgramLogin goes through com. A result
        /// of 1 raises the login's error text. Any other result counts as success, and the caller
        /// then repeats its own request.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_servicio);
            int result = ProgramLogin(g_data_in, out g_data_out, out g_Txterror);

            if (result == 1)
            {
                throw new COMException(g_Txterror);
            }

        }

        /// <summary>
        /// A null service result is returned as DBNull.Value, so the COM caller receives a null
        /// variant rather than a null reference.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object objResult = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (objResult == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return objResult;
                }

            }
            catch (FaultException hFault)
            {
                throw new COMException(hFault.Message);
            }
            catch (CommunicationException)
            {
                // The retry runs inside the catch block. If it throws, the exception leaves the
                // method as it is, because the sibling catch clauses do not cover code in another
                // catch.
                InicializaServer();
                object objResult = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (objResult == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return objResult;
                }
            }
            catch (TimeoutException hTEx)
            {
                // Reconnects so that the next call finds a fresh, logged-in channel. This call
                // still fails, so the caller must send the delta again.
                InicializaServer();
                throw new COMException(hTEx.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        /// <summary>
        /// The contract needs an object[] for Params. A DBNull becomes "" and is wrapped as [""]; a
        /// lone value such as 5 becomes [5]; an existing object[] passes through unchanged.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null) CommandText = "";
            if (Params is DBNull) Params = "";

            object[] hDataIN;
            if ((Params is object[]) && !(Params is DBNull))
                hDataIN = (object[])Params;
            else
            {
                hDataIN = new object[1];
                hDataIN[0] = Params;
            }

            try
            {
                object objResult = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref hDataIN, ref OwnerData);
                // Resets Params to "", so the caller never sees values the service wrote back into
                // hDataIN.
                Params = "";
                return objResult;
            }
            catch (FaultException hFault)
            {
                throw new COMException(hFault.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object objResult = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref hDataIN, ref OwnerData);
                Params = "";
                return objResult;
            }

            catch (TimeoutException)
            {
                // Unlike the other members, a timeout here reconnects and repeats the read instead
                // of raising an error.
                InicializaServer();
                object objResult = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref hDataIN, ref OwnerData);
                Params = "";
                return objResult;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// The cast runs before the try, so a Data value that is neither DBNull nor object[] raises
        /// InvalidCastException directly rather than a COMException. DBNull is sent as [""].
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] hDataIN;
            if (!(Data is DBNull))
                hDataIN = (object[])Data;
            else
            {
                hDataIN = new object[1];
                hDataIN[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, hDataIN);
            }
            catch (FaultException hFault)
            {
                throw new COMException(hFault.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, hDataIN);
            }

            catch (TimeoutException hTEx)
            {
                throw new COMException(hTEx.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Same pattern as AS_DataRequest: reconnect and retry once on a communication failure, and
        /// raise the inactivity message on a timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException hFault)
            {
                throw new COMException(hFault.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException hTEx)
            {
                throw new COMException(hTEx.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException hFault)
            {
                throw new COMException(hFault.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException hTEx)
            {
                throw new COMException(hTEx.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException hFault)
            {
                throw new COMException(hFault.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException hTEx)
            {
                throw new COMException(hTEx.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// No reconnect here. A communication failure passes its own message on and leaves the
        /// channel as it was.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException hFault)
            {
                throw new COMException(hFault.Message);
            }
            catch (CommunicationException hCEx)
            {
                throw new COMException(hCEx.Message);
            }
            catch (TimeoutException hTEx)
            {
                throw new COMException(hTEx.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        #region miembros IKNmLiqre
        /// <summary>
        /// Each call replaces com with a new channel from the discovery wrapper and records the
        /// names that InicializaServer reuses.
        /// </summary>
        public void Set_Appserver(string pStServidor, string pStServicio)
        {

            g_servidor = pStServidor;
            g_servicio = pStServicio;
            KactusDiscovery.ServiceWrapper<ServiceReference.IKNmLiqreWCF> discoveredService = new KactusDiscovery.ServiceWrapper<ServiceReference.IKNmLiqreWCF>(pStServidor, pStServicio);
            com = discoveredService.Channel;



        }

        /// <summary>
        /// Stores the input before the cast, so even a login that fails can be replayed by
        /// InicializaServer. The input must be an object[]; anything else ends in the general
        /// catch.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                object[] hDataIN = (object[])p_data_in;
                object[] hDataOUT;
                int result = com.ProgramLogin(hDataIN, out hDataOUT, out p_txtError);
                p_data_out = hDataOUT;

                return result;
            }
            catch (FaultException hFault)
            {
                throw new COMException(hFault.Message);
            }
            catch (CommunicationException hCEx)
            {
                // Returns 1 with a boxed 0 as output instead of throwing. InicializaServer reads
                // that 1 as a failed login and raises p_txtError.
                p_data_out = 0;
                p_txtError = hCEx.Message;
                return 1;
            }
            catch (TimeoutException hTEx)
            {
                p_data_out = 0;
                p_txtError = hTEx.Message;
                return 1;
            }
            catch (Exception ex)
            {
                // Unlike the other members, this message carries no exception type name.
                throw new COMException(ex.Message);
            }
        }

        /// <summary>
        /// DBNull is sent as [""]. Any other value is cast outside the try, so a non-array raises
        /// InvalidCastException uncaught by the handlers below.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] hDataIN;
            if (pDataIN is DBNull)
            {
                hDataIN = new object[1];
                hDataIN[0] = "";
            }
            else
            {
                hDataIN = (object[])pDataIN;
            }



            try
            {
                object[] hDataOUT;
                int result = com.Generic(hDataIN, out hDataOUT);
                pDataOUT = hDataOUT;

                return result;
            }
            catch (FaultException hFault)
            {
                throw new COMException(hFault.Message);
            }
            catch (CommunicationException hCEx)
            {
                // No reconnect. The caller receives the inactivity message and has to log in again
                // itself.
                throw new COMException(hCEx.GetType().FullName + Message);
            }
            catch (TimeoutException hTEx)
            {
                throw new COMException(hTEx.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// A plain forwarder. Every failure becomes a COMException, and the channel is never
        /// rebuilt here.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException hFault)
            {
                throw new COMException(hFault.Message);
            }
            catch (CommunicationException hCEx)
            {
                throw new COMException(hCEx.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException hTEx)
            {
                throw new COMException(hTEx.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException hFault)
            {
                throw new COMException(hFault.Message);
            }
            catch (CommunicationException hCEx)
            {
                throw new COMException(hCEx.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException hTEx)
            {
                throw new COMException(hTEx.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// The cast sits inside the try, so a non-array pArrPrograma becomes a COMException naming
        /// InvalidCastException.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] arrPrograma = (object[])pArrPrograma;
                object[] hDataOUT;
                com.BuscarPathProgramaArreglo(arrPrograma, pStParams, pStTipUsua, pStCodUsua, out hDataOUT);
                pDataOUT = hDataOUT;
            }
            catch (FaultException hFault)
            {
                throw new COMException(hFault.Message);
            }
            catch (CommunicationException hCEx)
            {
                throw new COMException(hCEx.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException hTEx)
            {
                throw new COMException(hTEx.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// Forwards an object[] and returns the service's count unchanged. Communication and
        /// timeout failures are not retried.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] hDataIN = (object[])pDataIN;
                return com.GenerarRMT(hDataIN);
            }
            catch (FaultException hFault)
            {
                throw new COMException(hFault.Message);
            }
            catch (CommunicationException hCEx)
            {
                throw new COMException(hCEx.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException hTEx)
            {
                throw new COMException(hTEx.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// Like GenerarRMT, but the service returns nothing.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] hDataIN = (object[])pDataIN;
                com.AsignaEmpresa(hDataIN);
            }
            catch (FaultException hFault)
            {
                throw new COMException(hFault.Message);
            }
            catch (CommunicationException hCEx)
            {
                throw new COMException(hCEx.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException hTEx)
            {
                throw new COMException(hTEx.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// A communication failure reconnects and runs the statement a second time with the same
        /// input.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] hDataIN = (object[])pDataIN;
                object[] hDataOUT;
                int result = com.EjecutarSQL(hDataIN, out hDataOUT, out pStError);
                pDataOUT = hDataOUT;
                return result;
            }
            catch (FaultException hFault)
            {
                throw new COMException(hFault.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // The array is cast again because hDataIN from the try block is out of scope in
                // the catch.
                object[] hDataIN = (object[])pDataIN;
                object[] hDataOUT;
                int result = com.EjecutarSQL(hDataIN, out hDataOUT, out pStError);
                pDataOUT = hDataOUT;
                return result;
            }
            catch (TimeoutException hTEx)
            {
                // Rebuilds the channel for later calls but does not repeat the statement, so the
                // caller decides whether to run it again.
                InicializaServer();
                throw new COMException(hTEx.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        #endregion

        #region miembros IDisposable

        /// <summary>
        /// Leaves com assigned after closing, and nothing in this class reopens it other than
        /// another Set_Appserver.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                // A faulted WCF channel cannot be closed normally, because Close throws on it.
                // Abort releases it instead.
                if (((System.ServiceModel.IClientChannel)com).State == System.ServiceModel.CommunicationState.Faulted)
                {
                    ((System.ServiceModel.IClientChannel)com).Abort();
                }
                else
                {
                    ((System.ServiceModel.IClientChannel)com).Close();
                }
            }
        }
        #endregion

        #region eventos del canal

        #region OnChannelFaulted
        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        #endregion

        #endregion
    }
}
