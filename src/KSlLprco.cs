/*
 * Exposes a WCF service client to COM callers, forwarding each call of the COM interface and of
 * IAppServer over one shared channel held in com. Callers must first call Set_Appserver to build
 * the channel and then ProgramLogin to log in; both store their arguments so InicializaServer can
 * later rebuild the channel and replay that login. The forwarding methods turn COM values such as
 * DBNull and variant arrays into the object[] shapes the contract expects, and wrap the exceptions
 * they catch in COMException. Some methods reconnect and resend once after a
 * CommunicationException, while the rest report the inactivity message instead.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Midas;


namespace KSlLprcoBD
{
	/// <summary>
	/// AutoDual generates a dual class interface, so late-bound COM callers reach every public
	/// member through the ProgId. The Guid and ProgId identify the class in the registry and must
	/// stay stable for callers that are already registered.
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Guid("C1721530-9B09-46DE-8192-EDA9BA89B075")]
	[ProgId("KSlLprcoBD.KSlLprco")]
    public class KSlLprco : IKSlLprco, IAppServer, IDisposable
    {
        /// <summary>
        /// On CommunicationException it rebuilds the channel, logs in again with the last login
        /// data and retries once. A failure during the retry is not caught here and reaches the
        /// caller as is. On TimeoutException it rebuilds the channel and logs in again, but does
        /// not send the delta again, since the server may have applied it already.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object lObj_Result;
            try
            {
                lObj_Result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                // A null reply becomes DBNull.Value, which COM interop hands to the caller as a
                // Null variant instead of Empty.
                if (lObj_Result == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return lObj_Result;
                }
            }
            catch (FaultException ex)
            {
                // FaultException derives from CommunicationException, so its catch has to come
                // first. A fault raised by the server is passed on with its message only and
                // causes no reconnect.
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // If the replayed login fails, InicializaServer throws a COMException from inside
                // this catch and the resend below never runs.
                InicializaServer();
                lObj_Result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (lObj_Result == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return lObj_Result;
                }
            }
            catch (TimeoutException exs) {
                InicializaServer();
                throw new COMException(exs.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
            {
                // The .NET exception type name is put in front of the message so the COM caller
                // can tell which failure occurred.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Normalises the COM arguments before forwarding: a null CommandText becomes an empty
        /// string and Params is always sent as an object[]. Unlike the other provider calls, a
        /// TimeoutException is handled like a CommunicationException here: the channel is rebuilt,
        /// the login replayed and the request sent once more.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
            {
                CommandText = "";
            }
            // DBNull is replaced before the array check so it also ends up wrapped. DBNull gives
            // {""}, an object[] is sent as it is, and a single value such as 5 becomes {5}.
            if (Params is DBNull)
            {
                Params = "";
            }
            object[] lObj_Params;
            if (Params is object[])
            {
                lObj_Params = (object[])Params;
            }
            else
            {
                lObj_Params = new object[1] { Params };
            }
            object lp_Result;
            try
            {
                lp_Result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref lObj_Params, ref OwnerData);
                // The caller's Params is set to "" after every successful call. Values the server
                // writes back into lObj_Params are not copied to the caller.
                Params = "";
                return lp_Result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                 InicializaServer();

                lp_Result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref lObj_Params, ref OwnerData);
                Params = "";
                return lp_Result;
            }
            catch (TimeoutException)
            {
                InicializaServer();

                lp_Result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref lObj_Params, ref OwnerData);
                Params = "";
                return lp_Result;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// A DBNull argument is sent as the one-element array {""}, and a null Data is sent as a
        /// null array. Any other value must already be an object[]; because the cast runs before
        /// the try, a value of another type escapes as InvalidCastException, not as COMException.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] lp_Data;
            if (!(Data is DBNull))
            {
                lp_Data = (object[])Data;
            }
            else
            {
                lp_Data = new object[] { "" };
            }
            try
            {
                return com.AS_DataRequest(ProviderName, lp_Data);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                 InicializaServer();
                return com.AS_DataRequest(ProviderName, lp_Data);
            }
            catch (TimeoutException exs)
            {
                // A timeout here is reported without rebuilding the channel, so the next call
                // still goes through the current channel.
                throw new COMException(exs.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Like AS_GetParams and AS_RowRequest, this reconnects and resends once on a
        /// CommunicationException. A failure during that resend, or a COMException from the
        /// replayed login, reaches the caller without being wrapped.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                 InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException exs)
            {
                throw new COMException(exs.GetType().FullName + MensajeInactividad);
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
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                 InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException exs)
            {
                throw new COMException(exs.GetType().FullName + MensajeInactividad);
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
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                 InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException exs)
            {
                throw new COMException(exs.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Unlike the other provider calls, this one does not reconnect: a CommunicationException
        /// is only turned into a COMException carrying its message. Params and OwnerData are passed
        /// by reference straight through, so any values the server returns in them reach the
        /// caller.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (TimeoutException exs)
            {
                throw new COMException(exs.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// This field is assigned only by Set_Appserver and replaced on every reconnect. The
        /// previous channel is aborted when it is replaced.
        /// </summary>
        private ServiceReference.IKSlLprcoWCF com;
        /// <summary>
        /// Login data from the last ProgramLogin call, kept so InicializaServer can log in again on
        /// a new channel.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Receive the outputs of the replayed login. When that login fails, g_Txterror becomes the
        /// message of the COMException that InicializaServer throws.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Appended to the exception type name when a call fails by timeout or, in the methods that
        /// do not reconnect, by a communication error. It tells the user that the inactivity time
        /// has been exceeded and that they must sign in again.
        /// </summary>
        private string MensajeInactividad = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// COM needs a public parameterless constructor to create the class. No channel is built
        /// here, so com stays null until Set_Appserver runs.
        /// </summary>
        public KSlLprco()
        {
        }

        /// <summary>
        /// Rebuilds the channel from the last Set_Appserver arguments and replays the last
        /// ProgramLogin data on it, so both must have been called before. A login result of 1,
        /// which ProgramLogin also returns for transport and timeout failures, becomes a
        /// COMException carrying the error text. Any other result counts as success.
        /// </summary>
        private void InicializaServer()
        {
            
            Set_Appserver(g_valueA, g_valueB);
            if (ProgramLogin(g_data_in, out g_data_out,out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        /// <summary>
        /// Arguments of the last Set_Appserver call, reused by InicializaServer to build a fresh
        /// channel.
        /// </summary>
        private string g_valueA;
        private string g_valueB;

        /// <summary>
        /// The arguments are saved before the channel is built. The new channel is created before
        /// the old one is aborted, so if creating it throws, com keeps the previous channel.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;

            var lCom_Anterior = com;
            com = new KactusDiscovery.ServiceWrapper<ServiceReference.IKSlLprcoWCF>(valueA,valueB).Channel;
            if (lCom_Anterior != null)
            {
                ((IClientChannel)lCom_Anterior).Abort();
            }
        }
        /// <summary>
        /// The login data is stored in g_data_in before the cast and the call, so a later reconnect
        /// replays it even if this login fails. The input must be an object[], and the server's
        /// integer result is returned unchanged.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                object[] lObj_DataIn =(object[])p_data_in;
                object[] lp_data_out;
                var result = com.ProgramLogin(lObj_DataIn, out lp_data_out, out p_txtError);
                p_data_out = lp_data_out;
                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // On a transport failure this returns 1, a failed login, with the message in
                // p_txtError instead of throwing, so InicializaServer does not let the retry go
                // ahead without a session.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (TimeoutException ex)
            {
                // A timeout is reported the same way, as result 1 with p_data_out set to 0.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }
        /// <summary>
        /// A DBNull argument becomes {""}, and any other value is cast to object[] before the try,
        /// so a value of the wrong type escapes as InvalidCastException. Transport failures and
        /// timeouts are not retried here; both are reported with the inactivity message.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] lFv_DataIN;
            if (pDataIN is DBNull)
            {
                lFv_DataIN = new object[] { "" };
            }
            else {
                lFv_DataIN = (object[])pDataIN;
            }
            try
            {
                object[] lFv_DataOUT;

                var result = com.Generic(lFv_DataIN, out lFv_DataOUT);
                pDataOUT = lFv_DataOUT;
                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// This method and the ones up to AsignaEmpresa never reconnect. Every failure becomes a
        /// COMException, with the type name and the text separated by two spaces.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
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
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// pArrPrograma must be an object[], and the array the server returns is handed back
        /// through pDataOUT.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] lFv_ArrPrograma = (object[])pArrPrograma;
                object[] lFv_DataOUT;
                com.BuscarPathProgramaArreglo(lFv_ArrPrograma, pStParams, pStTipUsua, pStCodUsua, out lFv_DataOUT);
                pDataOUT = lFv_DataOUT;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// The server's integer result is returned to the caller unchanged.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] lFv_DataIN = (object[])pDataIN;
                return com.GenerarRMT(lFv_DataIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] lFv_DataIN = (object[])pDataIN;
                com.AsignaEmpresa(lFv_DataIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// Outside the provider calls, this is the only method that reconnects and resends once on
        /// a CommunicationException. A failure during that resend reaches the caller without being
        /// wrapped.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] lFv_DataIN = (object[])pDataIN;
                object[] lFv_DataOUT;
                var result = com.EjecutarSQL(lFv_DataIN, out lFv_DataOUT, out pStError);
                pDataOUT = lFv_DataOUT;
                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // The input is cast again because lFv_DataIN from the try block is out of scope in
                // this catch.
                object[] lFv_DataIN = (object[])pDataIN;
                object[] lFv_DataOUT;
                var result = com.EjecutarSQL(lFv_DataIN, out lFv_DataOUT, out pStError);
                pDataOUT = lFv_DataOUT;
                return result;
            }
            catch (TimeoutException ex)
            {
                // The server may have run the statement before the timeout, so it is not sent
                // again: the channel is rebuilt, the login replayed and the timeout reported.
                InicializaServer();
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// Same shape as EjecutarSQL but with no reconnect: both transport failures and timeouts
        /// are reported with the inactivity message.
        /// </summary>
        public int LocalQuery(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] lFv_DataIN = (object[])pDataIn;
                object[] lFv_DataOUT;
                var result = com.LocalQuery(lFv_DataIN, out lFv_DataOUT, out pStError);
                pDataOut = lFv_DataOUT;
                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }


        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// A faulted channel is aborted because calling Close on a faulted WCF channel throws; any
        /// other channel is closed so the session ends in an orderly way. Nothing happens if
        /// Set_Appserver was never called.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();
                }
            }
        }
    }
}
