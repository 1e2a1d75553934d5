/*
 * Exposes a COM object that forwards each call to a sessionful WCF service and turns service
 * errors into COMException text. Set_Appserver must run first to build the channel in com.
 * ProgramLogin must run next, because it records the login data that reconnection replays. Six AS_
 * methods, all except AS_Execute, share one recovery path: on a CommunicationException that is not
 * a fault, InicializaServer rebuilds the channel from the stored values, logs in again with
 * g_data_in, and repeats the call once. The other service calls do not retry.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.ServiceModel.Channels;
using KactusDiscovery;

namespace KSoTiconBD
{
    /// <summary>
    /// COM-visible interface with a fixed GUID, so COM clients bind to a stable identity.
    /// Array-like parameters are typed object because COM callers pass variants, and the class
    /// casts them to object[] before calling the WCF contract.
    /// </summary>
    [ComVisible(true)]
    [Guid("6346FFC0-BFB8-46D4-88C6-8C318F8CB4C0")]
    public interface IKSoTicon
    {
        /// <summary>
        /// Must be called before any other member, since every call goes through the channel it
        /// creates.
        /// </summary>
        void Set_Appserver(string valueA, string valueB);
        /// <summary>
        /// Returns the service's status code. InicializaServer treats any non-zero value as a
        /// failed login, and -1 is also what a timed-out login returns.
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);

        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }

    /// <summary>
    /// AutoDual generates a dual class interface, so COM clients can call the class members early
    /// or late bound. ProgId lets them create the object by name.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("2A7E4D2D-B8B8-4E20-9EAE-D219083F5425")]
    [ProgId("KSoTiconBD.KSoTicon")]
    public class KSoTicon : IKSoTicon, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Channel proxy for the WCF contract. It is null until Set_Appserver runs and is replaced
        /// on each later call of it, including reconnects through InicializaServer.
        /// </summary>
        private ServiceReference.IKSoTiconWCF com;
        /// <summary>
        /// Text appended to the exception type name when a call times out or, in the methods that
        /// do not reconnect, when communication fails. For example, a timeout in
        /// BuscarFechaServidor yields System.TimeoutException, two spaces, then this text.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Last data passed to ProgramLogin. InicializaServer replays it to log in again after the
        /// channel is rebuilt.
        /// </summary>
        object g_data_in = null;
        /// <summary>
        /// These two receive the output and the error text of that replayed login. If the replay
        /// fails, the error text becomes the COMException message.
        /// </summary>
        object g_data_out = null;
        string g_Txterror = null;
        /// <summary>
        /// The two values from the last Set_Appserver call, kept so the channel can be rebuilt with
        /// the same arguments.
        /// </summary>
        string g_host = null;
        string g_port = null;

        #region "Invokation methods"
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                 var vAux =  com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref  OwnerData);
                 // A null result is returned to the COM caller as DBNull.Value instead of null.
                 if (vAux == null) { return  DBNull.Value; }
                 else { return  vAux; }
            }
            catch (FaultException err)
            {
                // FaultException derives from CommunicationException, so this handler must stay
                // before the next one. Otherwise a fault reported by the service would trigger a
                // reconnect and a second call.
                throw new COMException(err.Message);
            }
            catch (CommunicationException)
            {
                // Rebuilds the channel, logs in again, then repeats the call once. An exception
                // from this retry is not caught by the sibling handlers below, so it reaches the
                // COM caller unwrapped.
                InicializaServer();
                var vAux = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (vAux == null) { return DBNull.Value; }
                else { return vAux; }
            }
            catch (TimeoutException ex)
            {
                // TimeoutException is not a CommunicationException, so timeouts land here and are
                // never retried.
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                // Any other error is reported as the type name joined directly to its message.
                // This includes a NullReferenceException when Set_Appserver has not run.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {

            // The contract needs a string and an object[] for Params, so null and DBNull are
            // normalized first.
            if (CommandText == null) { CommandText = "";}
            if (Params is System.DBNull) { Params = ""; }
            object[] vParams;
            // An array is passed through, and any other value is wrapped in a one-element array.
            // For example, DBNull becomes "" above and then { "" }, and a single value 7 becomes {
            // 7 }.
            if (Params is object[] && !(Params is System.DBNull)) {vParams = (object[])Params;}
            else { vParams = new object[1];vParams[0] = Params; }
            try
            {
                var resultado=   com.AS_GetRecords(ProviderName, Count,out  RecsOut, Options, CommandText,ref vParams, ref  OwnerData);
                // The service may change vParams through ref, but the caller's Params is reset to
                // an empty string rather than receiving it.
                Params = "";
                return resultado;
            }
            catch (FaultException err)
            {
                throw new COMException(err.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // The retry reuses vParams exactly as prepared before the first attempt.
                var resultado=  com.AS_GetRecords(ProviderName, Count, out  RecsOut, Options, CommandText, ref vParams, ref  OwnerData);

                Params = "";
                return resultado;
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] vData;
            // Data must be DBNull or an object[], and DBNull becomes { "" }. The cast runs before
            // the try, so a value of another type raises InvalidCastException without COMException
            // wrapping.
            if (!(Data is System.DBNull)) { vData = (object[])Data; }
            else { vData = new object[1]; vData[0] = ""; }
            try
            {
                // Unlike AS_GetRecords, a lone non-array value is not wrapped here.
                return com.AS_DataRequest(ProviderName, vData);
            }
            catch (FaultException err)
            {
                throw new COMException(err.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, vData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException err)
            {
                throw new COMException(err.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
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
                // OwnerData is passed by ref, so a value set by the service comes back to the COM
                // caller.
                return com.AS_GetParams(ProviderName, ref  OwnerData);
            }
            catch (FaultException err)
            {
                throw new COMException(err.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref  OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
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
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref   OwnerData);
            }
            catch (FaultException err)
            {
                throw new COMException(err.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref   OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref  Params, ref  OwnerData);
            }
            catch (FaultException err)
            {
                throw new COMException(err.Message);
            }
            catch (CommunicationException ex)
            {
                // Unlike the other AS_ methods, a communication failure here is not retried. Its
                // message alone is raised as a COMException.
                throw new COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        #endregion



        /// <summary>
        /// Parameterless constructor, needed so COM can create the object. It opens no channel, so
        /// Set_Appserver must follow.
        /// </summary>
        public KSoTicon()
        {
        }

        /// <summary>
        /// Restores a working session after a communication failure by rebuilding the channel and
        /// replaying the last login. A non-zero login result raises g_Txterror as a COMException,
        /// which ends the calling method before its retry.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_host, g_port);

            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) != 0)
            {
                throw new COMException(g_Txterror);
            }

        }
        /// <summary>
        /// Both values are kept so that InicializaServer can rebuild the channel after a
        /// communication failure. Each call aborts the current channel before replacing it.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            g_host = valueA;
            g_port = valueB;

            // Abort drops the old channel at once instead of waiting on a connection that may
            // already have failed.
            if (com != null) { ((IClientChannel)com).Abort(); }

             // ProgramLogin, Set_Appserver and Dispose cast com to IClientChannel, so this Channel
             // object must implement it.
             com = new ServiceWrapper<ServiceReference.IKSoTiconWCF>(valueA, valueB).Channel;
        }


        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

       /// <summary>
       /// A faulted WCF channel throws if Close is called, so it is aborted instead; any other
       /// state is closed normally, and aborted if Close fails.
       /// </summary>
       public void Dispose()
        {
            if (com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                    return;
                }

                try
                {
                    ((IClientChannel)com).Close();
                }
                catch (Exception)
                {
                    ((IClientChannel)com).Abort();
                    // The close error is still rethrown to the caller after the abort.
                    throw;
                }
            }
        }

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the call, so a later reconnect replays this login even if this
                // attempt fails.
                g_data_in = p_data_in;
                // Expects an object[]. Another type fails the cast and is reported through the
                // general handler as a COMException with only the message.
                object[] dataIn = (object[])p_data_in;
                object[] dataOut;
                int retorno =com.ProgramLogin(dataIn, out  dataOut, out  p_txtError);
                p_data_out = dataOut; 
                return retorno;


            }
            catch (FaultException fe_ex)
            {
                throw new COMException(fe_ex.Message);

            }
            catch (CommunicationException ce_ex)
            {
                if (((IClientChannel)com).State == CommunicationState.Opened)
                {
                    throw new COMException(ce_ex.Message);
                }
                else
                {
                    throw new COMException(ce_ex.Message);
                }
            }
            catch (TimeoutException te_ex)
            {
                // A timeout during login is not raised. It returns -1 with the timeout text in
                // p_txtError, and InicializaServer raises that text as a failed login.
                p_data_out = 0;
                p_txtError = te_ex.Message;
                return -1;
            }
            catch (Exception ge_ex)
            {
                throw new COMException(ge_ex.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] data;
            // Same input rule as AS_DataRequest: DBNull becomes { "" }, and anything else must
            // already be an object[], since the cast runs before the try.
            if (pDataIN is DBNull) { data = new object[1]; data[0] = ""; }
            else { data = (object[])pDataIN; }
            try
            {
                object[] p_data_out;
                int retorno= com.Generic(data, out p_data_out);
                pDataOUT = p_data_out ;
                return retorno;

            }
            catch (FaultException fe_ex)
            {
                throw new COMException(fe_ex.Message);
            }
            catch (CommunicationException ce_ex)
            {


                // Generic does not reconnect. A communication failure is reported as the exception
                // type name followed directly by the Message text.
                throw new COMException(ce_ex.GetType().FullName + Message);
            }
            catch (TimeoutException te_ex)
            {
                throw new COMException(te_ex.GetType().FullName + Message);
            }
            catch (Exception ge_ex)
            {
                throw new COMException(ge_ex.GetType().FullName + ge_ex.Message);
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException fe_ex)
            {
                throw new COMException(fe_ex.Message);

            }
            catch (CommunicationException ce_ex)
            {
                // From this method on, messages separate the type name and the text with two
                // spaces.
                throw new COMException(ce_ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException te_ex)
            {
                throw new COMException(te_ex.GetType().FullName + "  " + Message);

            }
            catch (Exception ge_ex)
            {
                throw new COMException(ge_ex.GetType().FullName + "  " + ge_ex.Message);
            }
        }


        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);

            }
            catch (FaultException fe_ex)
            {
                throw new COMException(fe_ex.Message);
            }
            catch (CommunicationException ce_ex)
            {


                throw new COMException(ce_ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException te_ex)
            {
                throw new COMException(te_ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ge_ex)
            {
                throw new COMException(ge_ex.GetType().FullName + "  " + ge_ex.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma,string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] p_data_out;
                // The cast is inside the try, so a non-array argument surfaces as a COMException
                // through the last handler.
                object[] data = (object[])pArrPrograma;
                 com.BuscarPathProgramaArreglo(data,pStParams,pStTipUsua,pStCodUsua,out p_data_out);

                // The service returns nothing else, so pDataOUT is the only result for the COM
                // caller.
                pDataOUT = p_data_out;


            }
            catch (FaultException fe_ex)
            {
                throw new COMException(fe_ex.Message);

            }
            catch (CommunicationException ce_ex)
            {


                throw new COMException(ce_ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException te_ex)
            {
                throw new COMException(te_ex.GetType().FullName + "  " + Message);

            }
            catch (Exception ge_ex)
            {
                throw new COMException(ge_ex.GetType().FullName + "  " + ge_ex.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // Cast inside the try, so a bad argument is reported like any other error.
                object[] data = (object[])pDataIN;


                return com.GenerarRMT(data);


            }
            catch (FaultException fe_ex)
            {
                throw new COMException(fe_ex.Message);
            }
            catch (CommunicationException ce_ex)
            {


                throw new COMException(ce_ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException te_ex)
            {
                throw new COMException(te_ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ge_ex)
            {
                throw new COMException(ge_ex.GetType().FullName + "  " + ge_ex.Message);
            }
        }


        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                // The service call returns nothing, so only an exception signals failure to the
                // COM caller.
                object[] data = (object[])pDataIN;


               com.AsignaEmpresa(data);


            }
            catch (FaultException fe_ex)
            {
                throw new COMException(fe_ex.Message);

            }
            catch (CommunicationException ce_ex)
            {


                throw new COMException(ce_ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException te_ex)
            {
                throw new COMException(te_ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ge_ex)
            {
                throw new COMException(ge_ex.GetType().FullName + "  " + ge_ex.Message);
            }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT,out string pStError)
        {
            try
            {
                object[] data = (object[])pDataIN;

                object[] dataOut;
                // The service's status code is returned as is, with its error text in pStError.
                // Only exceptions become COMException.
                int valor = com.EjecutarSQL(data , out dataOut, out pStError);
                pDataOUT = dataOut;
                return valor;

            }
            catch (FaultException fe_ex)
            {
                throw new COMException(fe_ex.Message);
            }
            catch (CommunicationException ce_ex)
            {


                throw new COMException(ce_ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException te_ex)
            {
                throw new COMException(te_ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ge_ex)
            {
                throw new COMException(ge_ex.GetType().FullName + "  " + ge_ex.Message);
            }
        }
    }
}
