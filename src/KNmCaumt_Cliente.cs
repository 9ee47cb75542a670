/*
 * Exposes a WCF service contract to COM clients through the class below: each public method
 * forwards its arguments to the channel held in com and turns any exception into a COMException.
 * Set_Appserver must run first, because it stores the two connection values and creates the
 * channel; before that com is null. ProgramLogin keeps its input in g_data_in so InicializaServer
 * can rebuild the channel from the stored values and replay that login. Some methods then repeat
 * the failed request once on the new channel after a CommunicationException, and some also after a
 * TimeoutException; the rest only rethrow. Variant inputs that arrive as DBNull are replaced by
 * one-element arrays before forwarding.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KNmCaumtBD.ServiceReference;
using ValreviaDiscovery;

namespace KNmCaumtBD
{
    /// <summary>
    /// The Guid and ProgId are how COM clients find and create this class, so changing them breaks
    /// existing registrations. AutoDual gives a dual class interface covering every public member,
    /// so late-bound clients can also reach the AS_ methods, which IRemoteDataGateway does not
    /// declare.
    /// </summary>
    [Guid("FF8FBDE5-04B3-41F3-9FD5-F70C1F6866F6")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [ProgId("KNmCaumtBD.KNmCaumt")]
    public class KNmCaumt : IRemoteDataGateway, Midas.IAppServer, IDisposable
    {

        /// <summary>
        /// Proxy used by every call. It is created in Set_Appserver, replaced in InicializaServer
        /// through Set_Appserver, and closed or aborted in Dispose.
        /// </summary>
        private KNmCaumtBD.ServiceReference.IKNmCaumtWCF com;
        /// <summary>
        /// Last login input passed to ProgramLogin. InicializaServer replays it, so a reconnect
        /// restores the login only after ProgramLogin has run once.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        /// <summary>
        /// Receives the error text from a replayed login; InicializaServer puts it into the
        /// COMException it throws when the login result is 1.
        /// </summary>
        private string g_Txterror;
        /// <summary>
        /// The two connection values last given to Set_Appserver, reused when the channel is
        /// rebuilt.
        /// </summary>
        private string g_valueA;
        private string g_valueB;

        /// <summary>
        /// Fixed text appended after the exception type name in place of the exception's own
        /// message for timeouts, and in some methods for communication errors too.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Parameterless public constructor, needed for COM activation by ProgId; no channel exists
        /// until Set_Appserver is called.
        /// </summary>
        public KNmCaumt()
        {
        }

        /// <summary>
        /// Rebuilds the channel and logs in again, for use inside the catch blocks that retry. Only
        /// a login result of 1 is treated as failure. A result of 0, which ProgramLogin also
        /// returns when the login call itself hits a communication error or timeout, lets the
        /// caller go on with its retry.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_valueA, g_valueB);
            int intResultado = ProgramLogin(g_data_in, out g_data_out, out g_Txterror);
            if (intResultado == 1)
                throw new COMException(g_Txterror);
        }

        public void Set_Appserver(string valueA, string valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;
            // Keeps valueA and valueB so InicializaServer can build an identical channel later.
            // The previous channel is aborted, as it may be faulted after a failed call.
            if (com != null)
            {
                ((IClientChannel)com).Abort();
            }
            com = new ValreviaDiscovery.ServiceWrapper<IKNmCaumtWCF>(valueA, valueB).Channel;
        }

        /// <summary>
        /// On a CommunicationException or TimeoutException it reconnects and repeats the call once.
        /// The repeat runs inside the catch block, so an exception from it is not turned into a
        /// COMException by the sibling catch clauses and reaches the caller as thrown.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object obj;
            try
            {
                obj = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull.Value, so the COM caller gets a null
                // Variant.
                if (obj == null)
                {
                    return DBNull.Value;
                }
                return obj;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                obj = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (obj == null)
                {
                    return DBNull.Value;
                }
                return obj;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                obj = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (obj == null)
                {
                    return DBNull.Value;
                }
                return obj;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // Normalises the inputs for the service contract, which takes a string and an object
            // array.
            if (CommandText == null)
            {
                CommandText = "";
            }
            // DBNull becomes "" and is then wrapped below. For example, DBNull gives objParams
            // {""}, a scalar 7 gives {7}, and an existing object[] is passed on as it is.
            if (Params is DBNull)
            {
                Params = "";
            }
            object[] objParams;
            if ((Params is object[]) && (!(Params is DBNull)))
            {
                objParams = (object[])Params;
            }
            else
            {
                objParams = new object[1];
                objParams[0] = Params;
            }
            object obj;
            try
            {
                obj = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objParams, ref OwnerData);
                // The Params returned to the caller is reset to an empty string on success;
                // whatever the service wrote back into objParams is not copied back.
                Params = "";
                return obj;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                obj = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objParams, ref OwnerData);
                Params = "";
                return obj;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                obj = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objParams, ref OwnerData);
                Params = "";
                return obj;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            // Declared outside the try so the retry in the CommunicationException clause can send
            // the same array again.
            object[] objData = null;
            try
            {
                if (!(Data is DBNull))
                {
                    // Any non-DBNull input that is not an object array fails this cast. The final
                    // catch clause reports it as a COMException that starts with the exception
                    // type name.
                    objData = (object[])Data;
                }
                else
                {
                    objData = new object[1];
                    objData[0] = "";
                }
                return this.com.AS_DataRequest(ProviderName, objData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return this.com.AS_DataRequest(ProviderName, objData);
            }
            catch (TimeoutException ex)
            {
                // Timeouts are not retried here, unlike in AS_ApplyUpdates and AS_GetRecords; the
                // caller gets the type name followed by the inactivity text.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Retries once after a communication error, like AS_GetParams and AS_RowRequest; a timeout
        /// is only reported.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return this.com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return this.com.AS_GetProviderNames();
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
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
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
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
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

        /// <summary>
        /// No retry on any error; a communication error keeps its own message instead of the
        /// inactivity text.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                this.com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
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

        public Int32 ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the cast, so the value InicializaServer replays is kept even if
                // this cast fails.
                g_data_in = p_data_in;
                object[] arrData = (object[])p_data_in;
                object[] arrResult;
                int intResultado = this.com.ProgramLogin(arrData, out arrResult, out p_txtError);
                p_data_out = arrResult;
                return intResultado;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Communication errors and timeouts do not throw: the caller gets result 0, the
                // exception message in p_txtError, and a boxed integer 0 in p_data_out instead of
                // an array.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }

        public Int32 Generic(object pDataIN, out object pDataOUT)
        {
            object[] objData;
            // This conversion runs before the try, so an input that is neither DBNull nor an
            // object array throws InvalidCastException straight to the caller rather than as a
            // COMException.
            if (pDataIN is DBNull)
            {
                objData = new object[1];
                objData[0] = "";
            }
            else
            {
                objData = (object[])pDataIN;
            }
            try
            {
                object[] arrResult;
                Int32 intResultado = this.com.Generic(objData, out arrResult);
                pDataOUT = arrResult;
                return intResultado;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // No reconnect: both communication errors and timeouts become the type name plus
                // the inactivity text.
                throw new COMException(ex.GetType().FullName + Message);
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

        /// <summary>
        /// Retries once after a communication error or a timeout. The cast is repeated in each
        /// catch clause because arrIN is scoped to the try block. Error text joins the type name
        /// and the message with two spaces.
        /// </summary>
        public Int32 EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] arrIN = (object[])pDataIN;
                object[] arrOUT;
                Int32 intResultado = this.com.EjecutarSQL(arrIN, out arrOUT, out pStError);
                pDataOUT = arrOUT;
                return intResultado;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object[] arrIN = (object[])pDataIN;

                object[] arrOUT;
                Int32 intResultado = this.com.EjecutarSQL(arrIN, out arrOUT, out pStError);
                pDataOUT = arrOUT;
                return intResultado;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] arrIN = (object[])pDataIN;

                object[] arrOUT;
                Int32 intResultado = this.com.EjecutarSQL(arrIN, out arrOUT, out pStError);
                pDataOUT = arrOUT;
                return intResultado;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Forwards with no retry. Communication errors and timeouts both give the type name, two
        /// spaces and the inactivity text. The next four methods handle errors in the same way.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return this.com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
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
                this.com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // A non-array pArrPrograma fails this cast and is reported through the final catch
                // clause.
                object[] objArrProg = (object[])pArrPrograma;
                object[] objDataOut;
                this.com.BuscarPathProgramaArreglo(objArrProg, pStParams, pStTipUsua, pStCodUsua, out objDataOut);
                pDataOUT = objDataOut;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int GenerarRMT(Object pDataIN)
        {
            try
            {
                // The service's integer result is returned unchanged.
                object[] arrIN = (object[])pDataIN;
                return this.com.GenerarRMT(arrIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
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
                // Input must be an object array; DBNull is not converted here, unlike in Generic.
                object[] arrIN = (object[])pDataIN;
                this.com.AsignaEmpresa(arrIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        #region DISCOVER

        /// <summary>
        /// Has no body, so invoking it has no effect.
        /// </summary>
        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Closes the channel when it is usable and aborts it when it is faulted, because Close on
        /// a faulted WCF channel throws. If Set_Appserver never ran, com is null and nothing
        /// happens.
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


        #endregion
    }

    /// <summary>
    /// COM interface for the gateway methods other than the AS_ ones; the class implements it next
    /// to Midas.IAppServer.
    /// </summary>
    [ComVisible(true)]
    [Guid("F582E982-AF5E-4133-8DAE-9FD832F59FD5")]
    public interface IRemoteDataGateway
    {
        /// <summary>
        /// Must be called before any other member, since it creates the channel the others use.
        /// </summary>
        void Set_Appserver(string valueA, string valueB);
        /// <summary>
        /// A result of 1 is what InicializaServer treats as a failed login; 0 is also returned on
        /// communication errors and timeouts.
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(String pStCodProg);
        void BuscarPathProgramaArreglo(Object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out Object pDataOUT);
        Int32 GenerarRMT(Object pDataIN);
        void AsignaEmpresa(Object pDataIN);
        Int32 EjecutarSQL(Object pDataIN, out Object pDataOUT, out String pStError);
    }
}
