/*
 * Bridges COM callers to a session-based WCF service. Each public method unpacks COM-style object
 * arguments into the object[] shapes of IKSlConvoWCF, calls the shared channel in com, and turns
 * service errors into COMException. Set_Appserver must create the channel first, and ProgramLogin
 * records its input, so InicializaServer can replay both to rebuild the channel and log in again.
 * Every IAppServer method except AS_Execute, plus EjecutarSQL, reconnects once and repeats the
 * call after a communication failure, and three of them also do so after a timeout. The other
 * methods report such failures with the fixed inactivity text. Dispose closes the channel, or
 * aborts it if it is faulted.
 */
using System;
using System.ServiceModel;
using KactusDiscovery;
using KSlConvoBD.ServiceReference;
using Midas;
using System.Runtime.InteropServices;
namespace KSlConvoBD
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("705962C3-E196-4FEC-A931-03D361BFCFA5")]
    [ProgId("KSlConvoBD.KSlConvo")]
    public class KSlConvo :IKSlConvo, IAppServer, IDisposable
    {
        /// <summary>
        /// Channel to the service, shared by every call; it is null until Set_Appserver runs and is
        /// replaced whenever InicializaServer reconnects.
        /// </summary>
        private IKSlConvoWCF com;
        private object g_data_in;//Almaceno informacion para reconectar
        /// <summary>
        /// These receive the output and error text of the login replayed by InicializaServer;
        /// g_Txterror becomes the COMException text when that login returns 1.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// The two values given to Set_Appserver, kept so a reconnect can build the channel from
        /// the same values.
        /// </summary>
        private string g_valueA;
        private string g_valueB;
        /// <summary>
        /// Fixed text appended after the exception type name when a communication or timeout
        /// failure is reported instead of retried.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        public KSlConvo()
        {
        }

        /// <summary>
        /// Reconnects by building a new channel from the stored values and repeating the last
        /// ProgramLogin with its stored input. A login result of 1 is turned into a COMException,
        /// so callers that retry never make their second call on a channel whose login failed.
        /// </summary>
        private void InicializaServer()
        {
            // Set_Appserver aborts the old channel, which may be faulted, before replacing com.
            Set_Appserver(g_valueA, g_valueB);
            // ProgramLogin returns 1 on a communication or timeout failure, so a server that is
            // still unreachable ends here as a COMException carrying that failure's message.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        /// <summary>
        /// Must run before any other call, since every method uses com. The values are kept so
        /// InicializaServer can build a new channel later. The previous channel is aborted.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;
            // Abort is used rather than Close because Close on a faulted WCF channel throws, while
            // Abort tears the channel down in any state.
            if (com != null)
                ((IClientChannel)com).Abort();
            com = (new KactusDiscovery.ServiceWrapper<IKSlConvoWCF>(valueA, valueB)).Channel;
        }

        private  void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        #region AppServer
        /// <summary>
        /// A null result becomes DBNull.Value so the COM caller receives a null variant rather than
        /// an empty one; the same mapping is repeated in both retry paths.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object respuesta = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (respuesta == null)
                    return DBNull.Value;
                return respuesta;
            }
            catch (FaultException fe) { throw new COMException(fe.Message); }
            catch (CommunicationException) {
                // Reconnect and repeat the call once; an exception from this second call is not
                // handled by the sibling catch clauses, so it reaches the caller unconverted.
                InicializaServer();
                object respuesta = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (respuesta == null)
                    return DBNull.Value;
                return respuesta;
            }
            catch (TimeoutException) {
                InicializaServer();
                object respuesta = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (respuesta == null)
                    return DBNull.Value;
                return respuesta;
            }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // Normalize COM nulls before packing: a null CommandText becomes "" and a DBNull
            // Params becomes "", so Params is never DBNull below.
            if (CommandText == null)
                CommandText = "";
            if (Params is DBNull)
                Params = "";
            // The contract expects object[]: an array is passed through and any single value is
            // wrapped, e.g. Params = 5 gives { 5 } and a DBNull (now "") gives { "" }.
            object[] arrayValues = Params is object[] && !(Params is DBNull) ? (object[])Params : new object[] { Params };
            try
            {
                object resp = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrayValues, ref OwnerData);
                // The array the service returns by ref is not copied back; the caller's Params is
                // reset to "" on success in every path.
                Params = "";
                return resp;
            }
            catch (FaultException fe) { throw new COMException(fe.Message); }
            catch (CommunicationException) {
                InicializaServer();
                object resp = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrayValues, ref OwnerData);
                Params = "";
                return resp; }
            catch (TimeoutException) {
                InicializaServer();
                object resp = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrayValues, ref OwnerData);
                Params = "";
                return resp; }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            // Any value other than DBNull must already be object[]. This cast runs outside the
            // try, so a wrong type throws InvalidCastException without conversion to COMException.
            // DBNull is sent as { "" }.
            object[] arrayData = !(Data is DBNull) ? (object[])Data : new object[] { "" };
            try { return com.AS_DataRequest(ProviderName, arrayData); }
            catch (FaultException fe) { throw new COMException(fe.Message); }
            catch (CommunicationException) {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, arrayData);
            }
            catch (TimeoutException te) { throw new COMException(te.GetType().FullName + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }

        public object AS_GetProviderNames()
        {
            try { return com.AS_GetProviderNames(); }
            catch (FaultException fe) { throw new COMException(fe.Message); }
            catch (CommunicationException) {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException te) { throw new COMException(te.GetType().FullName + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            // OwnerData is passed by ref so changes made by the service reach the caller, in the
            // retry as well.
            try { return com.AS_GetParams(ProviderName,ref OwnerData); }
            catch (FaultException fe) { throw new COMException(fe.Message); }
            catch (CommunicationException) {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException te) { throw new COMException(te.GetType().FullName + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try { return com.AS_RowRequest(ProviderName, Row, RequestType ,ref OwnerData); }
            catch (FaultException fe) { throw new COMException(fe.Message); }
            catch (CommunicationException) {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException te) { throw new COMException(te.GetType().FullName + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            // AS_Execute never reconnects: a communication failure is reported with its own
            // message rather than the inactivity text.
            try { com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData); }
            catch (FaultException fe) { throw new COMException(fe.Message); }
            catch (CommunicationException ce) {
                throw new COMException(ce.Message);
            }
            catch (TimeoutException te) { throw new COMException(te.GetType().FullName + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }
        #endregion

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The input is stored before the call, so InicializaServer replays it even when
                // this login fails or the cast below throws.
                g_data_in = p_data_in;
                // A non-array input throws InvalidCastException, which the last catch turns into a
                // COMException with the bare message.
                object[] p_data_in2 = (object[])p_data_in;
                object[] p_data_out2;
                int respuesta = com.ProgramLogin(p_data_in2, out p_data_out2, out p_txtError);
                p_data_out = p_data_out2;
                return respuesta;
            }
            catch (FaultException fe) { throw new COMException(fe.Message); }
            catch (CommunicationException ce) { p_data_out = 0; p_txtError = ce.Message;  return 1; }
            catch (TimeoutException te) { p_data_out = 0; p_txtError = te.Message; return 1; }
            catch (Exception ex) { throw new COMException(ex.Message); }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            // A DBNull input is sent as { "" }. Other values must be object[], and this cast runs
            // before the try, so a wrong type is not converted to COMException.
            object[] data_in = pDataIN is DBNull ? new object[] { "" } : (object[])pDataIN;
            try
            {
                object[] data_out;
                int respuesta = com.Generic(data_in, out data_out);
                pDataOUT = data_out;
                return respuesta;
            }
            catch (FaultException fe) { throw new COMException(fe.Message); }
            catch (CommunicationException ce) { throw new COMException(ce.GetType().FullName + Message); }
            catch (TimeoutException te) {throw new COMException(te.GetType().FullName + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException fe) { throw new COMException(fe.Message); }
            catch (CommunicationException ce) { throw new COMException(ce.GetType().FullName + "  " + Message); }
            catch (TimeoutException te) { throw new COMException(te.GetType().FullName + "  " + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException fe) { throw new COMException(fe.Message); }
            catch (CommunicationException ce) { throw new COMException(ce.GetType().FullName + "  " + Message); }
            catch (TimeoutException te) { throw new COMException(te.GetType().FullName + "  " + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The cast sits inside the try, so a non-array argument comes back as a
                // COMException naming System.InvalidCastException.
                object[] arrprograma = (object[])pArrPrograma;
                object[] dataout;
                com.BuscarPathProgramaArreglo(arrprograma, pStParams, pStTipUsua, pStCodUsua, out dataout);
                pDataOUT = dataout;
            }
            catch (FaultException fe) { throw new COMException(fe.Message); }
            catch (CommunicationException ce) { throw new COMException(ce.GetType().FullName + "  " + Message); }
            catch (TimeoutException te) { throw new COMException(te.GetType().FullName + "  " + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] datain = (object[])pDataIN;
                return com.GenerarRMT(datain);
            }
            catch (FaultException fe) { throw new COMException(fe.Message); }
            catch (CommunicationException ce) { throw new COMException(ce.GetType().FullName + "  " + Message); }
            catch (TimeoutException te) { throw new COMException(te.GetType().FullName + "  " + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] datain = (object[])pDataIN;
                com.AsignaEmpresa(datain);
            }
            catch (FaultException fe) { throw new COMException(fe.Message); }
            catch (CommunicationException ce) { throw new COMException(ce.GetType().FullName + "  " + Message); }
            catch (TimeoutException te) { throw new COMException(te.GetType().FullName + "  " + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] datain = (object[])pDataIN;
                object[] dataout;
                int respuesta = com.EjecutarSQL(datain, out dataout, out pStError);
                pDataOUT = dataout;
                return respuesta;
            }
            catch (FaultException fe) { throw new COMException(fe.Message); }
            catch (CommunicationException) {
                // Reconnect and repeat once. The cast is redone because datain from the try block
                // is not in scope here, and errors from the repeat escape unconverted.
                InicializaServer();
                object[] datain = (object[])pDataIN;
                object[] dataout;
                int respuesta = com.EjecutarSQL(datain, out dataout, out pStError);
                pDataOUT = dataout;
                return respuesta;
            }
            catch (TimeoutException) {
                InicializaServer();
                object[] datain = (object[])pDataIN;
                object[] dataout;
                int respuesta = com.EjecutarSQL(datain, out dataout, out pStError);
                pDataOUT = dataout;
                return respuesta;
            }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        }

        public int LocalQuery(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] datain = (object[])pDataIn;
                object[] dataout;
                int respuesta = com.LocalQuery(datain, out dataout, out pStError);
                pDataOut = dataout;
                return respuesta;
            }
            catch (FaultException fe) { throw new COMException(fe.Message); }
            catch (CommunicationException ce) { throw new COMException(ce.GetType().FullName + "  " + Message); }
            catch (TimeoutException te) { throw new COMException(te.GetType().FullName + "  " + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        }

        public int EjecProc(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] datain = (object[])pDataIn;
                object[] dataout;
                int respuesta = com.EjecProc(datain, out dataout, out pStError);
                pDataOut = dataout;
                return respuesta;
            }
            catch (FaultException fe) { throw new COMException(fe.Message); }
            catch (CommunicationException ce) { throw new COMException(ce.GetType().FullName + "  " + Message); }
            catch (TimeoutException te) { throw new COMException(te.GetType().FullName + "  " + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        }


        public void Dispose()
        {
            if (com != null)
            {
                // Faulted channels are aborted because Close would throw on them; otherwise Close
                // ends the session in an orderly way.
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((ICommunicationObject)com).Close();
                }
            }
        }
    }
}
