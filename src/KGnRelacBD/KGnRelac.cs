/*
 * Exposes a WCF service contract to COM callers: each public method forwards its arguments over
 * the `com` channel and turns failures into `COMException`. COM variants arrive as `Object`, so
 * the methods cast them to the `object[]` the contract expects, or wrap them in one.
 * `Set_Appserver` must run first to build the channel. `ProgramLogin` keeps its input so that
 * `InicializaServer` can rebuild the channel and log in again. `AS_ApplyUpdates`, `AS_GetRecords`,
 * `AS_DataRequest`, `AS_GetProviderNames`, `AS_GetParams`, `AS_RowRequest` and `EjecutarSQL` then
 * retry the call once. `Dispose` closes or aborts the channel.
 */
using System;
using System.Runtime.InteropServices;
using KGnRelacBD.ServiceReference;
using Midas;
using KactusDiscovery;

namespace KGnRelacBD
{
    /// <summary>
    /// The fixed GUID gives COM clients a stable identity for this interface. It covers the
    /// operations outside the `IAppServer` set, and `Set_Appserver` is listed first because every
    /// other call needs the channel it creates.
    /// </summary>
    [ComVisible(true)]
    [Guid("ABF5E020-2536-4601-9A41-598113E6DBB2")]
    public interface IKGnRelac
    {
        void Set_Appserver(String pStServidor, String pStServicio);
        int ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError);
        int Generic(Object pDataIN, out Object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(String pStCodProg);
        void BuscarPathProgramaArreglo(Object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out Object pDataOUT);
        int GenerarRMT(Object pDataIN);
        void AsignaEmpresa(Object pDataIN);
        int EjecutarSQL(Object pDataIN, out Object pDataOUT, out String pStError);
    }

    /// <summary>
    /// With AutoDual, COM clients see a dual interface over all public members, including the `AS_`
    /// methods. The ProgId lets late-bound callers create the object by name.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("CE75EBBE-9A0A-41C2-AB5B-BCF8031B9391")]
    [ProgId("KGnRelacBD.KGnRelac")]
    public class KGnRelac: IKGnRelac, IAppServer, IDisposable
    {
        /// <summary>
        /// Stays null until `Set_Appserver` runs. A call made before then fails inside its try
        /// block with a NullReferenceException, which the general catch turns into a
        /// `COMException`.
        /// </summary>
        private IKGnRelacWCF com;
        /// <summary>
        /// Holds the last input given to `ProgramLogin`, so `InicializaServer` can repeat the same
        /// login on a new channel.
        /// </summary>
        private Object g_data_in;
        private Object g_data_out;
        private String g_Txterror;
        /// <summary>
        /// Fixed text sent to the COM caller instead of the exception's own message for timeouts
        /// and some communication errors. It is prefixed with the exception type name.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// `g_servidor` and `g_servicio` record the last `Set_Appserver` arguments, which
        /// `InicializaServer` reuses to build a fresh channel.
        /// </summary>
        private string g_servidor;
        private string g_servicio;
        public KGnRelac()
        {
        }

        /// <summary>
        /// Inicializa el serviodor dinamicamente
        /// </summary>
        private void InicializaServer()
        {
            // A new channel is needed because the contract declares `SessionMode.Required`, so the
            // old session cannot be reused. The login below opens the new session with the stored
            // credentials data.
            Set_Appserver(g_servidor, g_servicio);            
            // Only a return code of 1 stops the retry. `ProgramLogin` returns 0 when the login
            // itself hits a communication error or timeout, so those cases still fall through to
            // the retried call.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw (new COMException(g_Txterror));
            }           
        }

        public void Set_Appserver(string pStServidor, string pStServicio)
        {
            g_servidor = pStServidor;
            g_servicio = pStServicio;
            // The `com` reference is replaced with the channel from a new `ServiceWrapper`.
            // `Dispose` later casts it to `IClientChannel`, so the channel must implement that
            // interface.
            com = new ServiceWrapper<IKGnRelacWCF>(pStServidor, pStServicio).Channel;
        }

        //**************************************************************************************
        public Object AS_ApplyUpdates(string ProviderName, Object Delta, int MaxErrors, out int ErrorCount, ref Object OwnerData)
        {
            try
            {
                // A successful call returns here. The catch blocks below choose between reporting
                // the error and reconnecting.
                Object oRetorno = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                // A null result becomes `DBNull.Value`, so the COM caller gets a null variant
                // rather than an empty one.
                if (oRetorno == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return oRetorno;
                }              
                
            }
            catch (System.ServiceModel.FaultException fEx)
            {
                // `FaultException` derives from `CommunicationException`, so this clause must stay
                // ahead of the next one. A fault raised by the service is reported as is, without
                // reconnecting.
                throw (new COMException(fEx.Message));
            }
            catch (System.ServiceModel.CommunicationException coEx)
            {
                // The channel is rebuilt, the login is replayed, and the update is sent once more.
                // If this second attempt throws, the exception leaves unwrapped, because sibling
                // catch clauses do not handle exceptions raised inside a catch.
                InicializaServer();
                Object oRetorno = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (oRetorno == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return oRetorno;
                }                
            }
            catch (TimeoutException Ti)
            {
                // `TimeoutException` is not a `CommunicationException`, so it needs its own
                // clause. It triggers the same single reconnect-and-retry as a communication
                // failure.
                InicializaServer();

                Object oRetorno = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (oRetorno == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return oRetorno;
                }                
            }
            catch (System.Exception ex)
            {
                // The type name and message are joined with no separator, for example
                // "System.InvalidCastException" directly followed by the message text.
                throw (new COMException(ex.GetType().FullName + ex.Message));
            }
        }
        //**************************************************************************************
        public Object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref Object Params, ref Object OwnerData)
        {
            // A null `CommandText` becomes an empty string before it is sent to the service.
            if (CommandText == null)
                CommandText = "";
            // A DBNull parameter from COM becomes an empty string, and the step below wraps it as
            // `[""]`.
            if (Params is System.DBNull)
                Params = "";

            Object[] oParam = null;
            // The contract takes `ref object[]`, so a value that is not already an array is
            // wrapped in a one-element array. For example, `Params = 5` becomes `oParam = [5]`.
            if (Params is Object[] && !(Params is System.DBNull))
                oParam = (Object[])Params;
            else
            {
                oParam = new Object[1];
                oParam[0] = Params;
            }
            try
            {
                Object resultado =
                    com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref oParam, ref OwnerData);
                // The caller's `Params` is set to an empty string; whatever the service returned
                // through `oParam` is not passed back.
                Params = "";
                return (resultado);
            }
            catch (System.ServiceModel.FaultException fEx)
            {
                throw (new COMException(fEx.Message));
            }
            catch (System.ServiceModel.CommunicationException coEx)
            {
                // Same single reconnect-and-retry as in `AS_ApplyUpdates`. `oParam` is reused, so
                // the retry sends whatever the first attempt left in it.
                InicializaServer();
                Object resultado = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref oParam, ref OwnerData);
                Params = "";
                return (resultado);
            }
            catch (TimeoutException Ti)
            {
                InicializaServer();
                Object resultado =
                    com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref oParam, ref OwnerData);
                Params = "";
                return (resultado);
            }
            catch (System.Exception ex)
            {
                throw (new COMException(ex.GetType().FullName + ex.Message));
            }


        }
        //**************************************************************************************
        public Object AS_DataRequest(String ProviderName, Object Data)
        {
            Object[] oData;
            // This cast runs before the try block, so a non-array `Data` throws
            // `InvalidCastException` to the caller without conversion to `COMException`. DBNull is
            // sent as the placeholder `[""]`.
            if (!(Data is System.DBNull))
                oData = (Object[])Data;
            else
            {
                oData = new Object[1];
                oData[0] = "";
            }
            try
            {
                return (com.AS_DataRequest(ProviderName, oData));
            }
            catch (System.ServiceModel.FaultException fEx)
            {
                throw (new COMException(fEx.Message));
            }
            catch (System.ServiceModel.CommunicationException coEx)
            {
                // A communication failure is retried once after reconnecting.
                InicializaServer();
                return (com.AS_DataRequest(ProviderName, oData));
            }
            catch (TimeoutException Ti)
            {
                // Timeouts are not retried here; the caller gets the type name followed by the
                // fixed `Message` text.
                throw (new COMException(Ti.GetType().FullName + Message));
            }
            catch (Exception e)
            {
                throw (new COMException(e.GetType().FullName + e.Message));
            }
        }
        //**************************************************************************************
        public Object AS_GetProviderNames()
        {
            try
            {
                return (com.AS_GetProviderNames());
            }
            catch (System.ServiceModel.FaultException fEx)
            {
                throw (new COMException(fEx.Message));
            }
            catch (System.ServiceModel.CommunicationException coEx)
            {
                // Retries once on a fresh channel and session after a communication failure;
                // timeouts below are reported without a retry.
                InicializaServer();
                return (com.AS_GetProviderNames());
            }
            catch (TimeoutException Ti)
            {
                throw (new COMException(Ti.GetType().FullName + Message));
            }
            catch (System.Exception ex)
            {
                throw (new COMException(ex.GetType().FullName + ex.Message));
            }
        }
        //**************************************************************************************
        public Object AS_GetParams(string ProviderName, ref Object OwnerData)
        {
            try
            {
                return (com.AS_GetParams(ProviderName, ref OwnerData));
            }
            catch (System.ServiceModel.FaultException fEx)
            {
                throw (new COMException(fEx.Message));
            }
            catch (System.ServiceModel.CommunicationException coEx)
            {
                // Same pattern: one retry after reconnecting on a communication failure, and no
                // retry on timeout.
                InicializaServer();
                return (com.AS_GetParams(ProviderName, ref OwnerData));
            }
            catch (TimeoutException Ti)
            {
                throw (new COMException(Ti.GetType().FullName + Message));
            }
            catch (System.Exception ex)
            {
                throw (new COMException(ex.GetType().FullName + ex.Message));
            }
        }
        //**************************************************************************************
        public Object AS_RowRequest(string ProviderName, Object Row, int RequestType, ref Object OwnerData)
        {
            try
            {
                return (com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData));
            }
            catch (System.ServiceModel.FaultException fEx)
            {
                throw (new COMException(fEx.Message));
            }
            catch (System.ServiceModel.CommunicationException coEx)
            {
                // `OwnerData` is passed by reference again on the retry, carrying whatever the
                // failed call left in it.
                InicializaServer();
                return (com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData));
            }
            catch (TimeoutException Ti)
            {
                throw (new COMException(Ti.GetType().FullName + Message));
            }
            catch (System.Exception ex)
            {
                throw (new COMException(ex.GetType().FullName + ex.Message));
            }
        }
        //**************************************************************************************
        public void AS_Execute(string ProviderName, string CommandText, ref Object Params, ref Object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException fEx)
            {
                throw (new COMException(fEx.Message));
            }
            catch (System.ServiceModel.CommunicationException coEx)
            {
                // This method never reconnects; a communication failure is reported with the
                // exception's own message.
                throw (new COMException(coEx.Message));
            }
            catch (TimeoutException Ti)
            {
                throw (new COMException(Ti.GetType().FullName + Message));
            }
            catch (System.Exception ex)
            {
                throw (new COMException(ex.GetType().FullName + ex.Message));
            }
        }
        //**************************************************************************************
        private void OnChannelFaulted(Object sender, EventArgs e)
        {
        }
        //**************************************************************************************
        public int ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError)
        {
            try
            {
                // Stored before the call so that a later reconnect replays it. It is kept even
                // when this login fails.
                g_data_in = p_data_in;
                // A non-array input fails this cast and reaches the general catch, which reports
                // only the message, without the type name.
                Object[] pDataIN = (Object[])p_data_in;
                Object[] pDataOUT;
                // `pDataOUT` is a local `object[]` because a COM `out Object` cannot be passed
                // directly as `out object[]`; it is copied to `p_data_out` below.
                int retorno = com.ProgramLogin(pDataIN, out pDataOUT, out p_txtError);
                p_data_out = pDataOUT;
                return (retorno);

            }
            catch (System.ServiceModel.FaultException fEx)
            {
                throw (new COMException(fEx.Message));
            }
            catch (System.ServiceModel.CommunicationException coEx)
            {
                // Communication failures and timeouts do not throw. The method returns 0, sets
                // `p_data_out` to 0 and puts the error text in `p_txtError`.
                p_data_out = 0;
                p_txtError = coEx.Message;
                return (0); 
            }
            catch (TimeoutException Ti)
            {
                p_data_out = 0;
                p_txtError = Ti.Message; 
                return (0);
            }
            catch (System.Exception ex)
            {
                throw (new COMException(ex.Message));
            }
        }
        //**************************************************************************************
        public Int32 Generic(Object pDataIN, out Object pDataOUT)
        {
            Object[] oData;
            // DBNull input becomes the placeholder `[""]`. Any other non-array fails the cast
            // outside the try block.
            if (pDataIN is System.DBNull)
            {
                oData = new Object[1];
                oData[0] = "";
            }
            else
                oData = (Object[])pDataIN;
            try
            {
                Object[] oData1;
                int retorno = com.Generic(oData, out oData1);
                pDataOUT = oData1;
                return (retorno);
            }
            catch (System.ServiceModel.FaultException fEx)
            {
                throw (new COMException(fEx.Message));
            }
            catch (System.ServiceModel.CommunicationException coEx)
            {
                // No reconnect here: a communication error is reported as its type name followed
                // by `Message`.
                throw (new COMException(coEx.GetType().FullName + Message));
            }
            catch (TimeoutException Ti)
            {
                throw (new COMException(Ti.GetType().FullName + Message));
            }
            catch (System.Exception ex)
            {
                throw (new COMException(ex.GetType().FullName + ex.Message));
            }
        }
        //**************************************************************************************
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return (com.BuscarFechaServidor());
            }
            catch (System.ServiceModel.FaultException fEx)
            {
                throw (new COMException(fEx.Message));
            }
            catch (System.ServiceModel.CommunicationException coEx)
            {
                // From here on, errors are formatted as type name, two spaces, then the text. For
                // example, a timeout reads "System.TimeoutException  " followed by `Message`.
                throw (new COMException(coEx.GetType().FullName + "  " + Message));
            }
            catch (TimeoutException Ti)
            {
                throw (new COMException(Ti.GetType().FullName + "  " + Message));
            }
            catch (System.Exception ex)
            {
                throw (new COMException(ex.GetType().FullName + "  " + ex.Message));
            }
        }
        //**************************************************************************************
        public void ActualizarSalidas(String pStCodProg)
        {
            try
            {
                // No retry for this call; every failure becomes a `COMException`.
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException fEx)
            {
                throw (new COMException(fEx.Message));
            }
            catch (System.ServiceModel.CommunicationException coEx)
            {
                throw (new COMException(coEx.GetType().FullName + "  " + Message));
            }
            catch (TimeoutException Ti)
            {
                throw (new COMException(Ti.GetType().FullName + "  " + Message));
            }
            catch (System.Exception ex)
            {
                throw (new COMException(ex.GetType().FullName + "  " + ex.Message));
            }
        }
        //**************************************************************************************
        public void BuscarPathProgramaArreglo(Object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out Object pDataOUT)
        {
            try
            {
                // The cast sits inside the try block, so a non-array argument reaches the caller
                // as a `COMException` that starts with "System.InvalidCastException  ".
                Object[] oArrPrograma = (Object[])pArrPrograma;
                Object[] oData1;
                // `oData1` receives the service's output array, which is then handed back as a COM
                // `Object`.
                com.BuscarPathProgramaArreglo(oArrPrograma, pStParams, pStTipUsua, pStCodUsua, out oData1);
                pDataOUT = oData1;
            }
            catch (System.ServiceModel.FaultException fEx)
            {
                throw (new COMException(fEx.Message));
            }
            catch (System.ServiceModel.CommunicationException coEx)
            {
                throw (new COMException(coEx.GetType().FullName + "  " + Message));
            }
            catch (TimeoutException Ti)
            {
                throw (new COMException(Ti.GetType().FullName + "  " + Message));
            }
            catch (System.Exception ex)
            {
                throw (new COMException(ex.GetType().FullName + "  " + ex.Message));
            }
        }
        //**************************************************************************************
        public int GenerarRMT(Object pDataIN)
        {
            try
            {
                // Same cast-inside-try handling as above: a wrong input type is reported through
                // the general catch.
                Object[] oData = (Object[])pDataIN;
                int retorno = com.GenerarRMT(oData);
                return (retorno);
            }
            catch (System.ServiceModel.FaultException fEx)
            {
                throw (new COMException(fEx.Message));
            }
            catch (System.ServiceModel.CommunicationException coEx)
            {
                throw (new COMException(coEx.GetType().FullName + "  " + Message));
            }
            catch (TimeoutException Ti)
            {
                throw (new COMException(Ti.GetType().FullName + "  " + Message));
            }
            catch (System.Exception ex)
            {
                throw (new COMException(ex.GetType().FullName + "  " + ex.Message));
            }
        }
        //**************************************************************************************
        public void AsignaEmpresa(Object pDataIN)
        {
            try
            {
                // The array is forwarded unchanged, and nothing is returned on success.
                Object[] oData = (Object[])pDataIN;
                com.AsignaEmpresa(oData);
            }
            catch (System.ServiceModel.FaultException fEx)
            {
                throw (new COMException(fEx.Message));
            }
            catch (System.ServiceModel.CommunicationException coEx)
            {
                throw (new COMException(coEx.GetType().FullName + "  " + Message));
            }
            catch (TimeoutException Ti)
            {
                throw (new COMException(Ti.GetType().FullName + "  " + Message));
            }
            catch (System.Exception ex)
            {
                throw (new COMException(ex.GetType().FullName + "  " + ex.Message));
            }
        }
        //**************************************************************************************
        public int EjecutarSQL(Object pDataIN, out Object pDataOUT, out String pStError)
        {
            try
            {
                Object[] oData = (Object[])pDataIN;
                Object[] oData1;
                // The error text comes straight from the service through `pStError`; a nonzero
                // `retorno` does not throw here.
                int retorno = com.EjecutarSQL(oData, out oData1, out pStError);
                pDataOUT = oData1;
                return (retorno);
            }
            catch (System.ServiceModel.FaultException fEx)
            {
                throw (new COMException(fEx.Message));
            }
            catch (System.ServiceModel.CommunicationException coEx)
            {
                // After reconnecting, the input is cast again because the first attempt's locals
                // are out of scope in this catch block. A second failure propagates unwrapped.
                InicializaServer();
                Object[] oData = (Object[])pDataIN;
                Object[] oData1;
                int retorno = com.EjecutarSQL(oData, out oData1, out pStError);
                pDataOUT = oData1;
                return (retorno);
            }
            catch (TimeoutException Ti)
            {
                // Timeouts get the same single reconnect-and-retry as communication failures.
                InicializaServer();
                Object[] oData = (Object[])pDataIN;
                Object[] oData1;
                int retorno = com.EjecutarSQL(oData, out oData1, out pStError);
                pDataOUT = oData1;
                return (retorno);
            }
            catch (System.Exception ex)
            {
                // Any other failure, including a bad cast on the first attempt, is reported as
                // type name, two spaces, then the message.
                throw (new COMException(ex.GetType().FullName + "  " + ex.Message));
            }

        }

        #region Miembros de IDisposable

        public void Dispose()
        {
            // Nothing is released when `Set_Appserver` was never called.
            if (com != null)
            {
                // A faulted channel is aborted, because calling `Close` on a faulted WCF channel
                // throws. A channel in any other state is closed normally.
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
    }
}
