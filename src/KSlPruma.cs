/*
 * Exposes a sessionful WCF service to COM clients as an app-server object plus extra operations,
 * forwarding each call over one channel held in com. Set_Appserver must run first to build that
 * channel, and ProgramLogin stores its request so a later reconnect can replay it. When a call
 * fails with a CommunicationException, most methods call InicializaServer to rebuild the channel
 * and log in again, then repeat the call once; AS_ApplyUpdates and AS_Execute reconnect but do not
 * repeat. Other failures inside a call become COMExceptions, and an exception from the reconnect
 * or the repeated call leaves unwrapped.
 */
using System;
using System.Linq;
using KactusDiscovery;

namespace KSlPrumaBD
{
    [System.Runtime.InteropServices.ComVisible(true), System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    [System.Runtime.InteropServices.Guid("78176FFC-BC9B-4BEE-A9DD-3A263EF5F731"), System.Runtime.InteropServices.ProgId("KSlPrumaBD.KSlPruma")]
    public class KSlPruma : IKSlPruma, Midas.IAppServer, System.IDisposable
    {
        /// <summary>
        /// Appended straight after the exception's type name when a call times out, with no
        /// separator, so the COM error reads as the type name followed by this text.
        /// </summary>
        string Message = "Su Sesión ha expirado, por favor ingrese nuevamente";
        /// <summary>
        /// Proxy for the sessionful service; replaced by Set_Appserver and cast to IClientChannel
        /// wherever its state is read or it is closed or aborted.
        /// </summary>
        private ServiceReference.IKSlPrumaWCF com;
        /// <summary>
        /// Last request passed to ProgramLogin, kept so InicializaServer can replay the login on a
        /// new channel.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Receive the outputs of a replayed login; g_Txterror becomes the COMException message
        /// when that login returns nonzero.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Last values given to Set_Appserver, reused to rebuild the channel after a communication
        /// failure.
        /// </summary>
        private string g_valueA;
        private string g_valueB;

        public KSlPruma()
        {

        }

        /// <summary>
        /// Reconnects after a communication failure: rebuilds the channel from the stored values,
        /// then replays the stored login on it. Any result other than zero from the login is
        /// treated as failure and raised as a COMException carrying the service's error text.
        /// </summary>
        private void InicializaServer()
        {
            // The channel must be replaced first so that the login below opens the new session
            // rather than using the broken one.
            Set_Appserver(g_valueA, g_valueB);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) != 0)
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
        }

        /// <summary>
        /// Stores both values before building the channel so InicializaServer can later rebuild it
        /// the same way; InicializaServer follows this with a login, as each new channel of a
        /// session-required contract is a new session.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;
            // The channel being replaced is aborted, not closed: after a communication failure it is
            // faulted, and Close would throw.
            if (com != null)
                ((System.ServiceModel.IClientChannel)com).Abort();
            // valueA and valueB are passed to the wrapper unchanged; its Channel property supplies
            // the proxy used by every call.
            com = new KactusDiscovery.ServiceWrapper<ServiceReference.IKSlPrumaWCF>(valueA, valueB).Channel;
        }

        #region Members from appserver

        /// <summary>
        /// Delta and OwnerData are passed through unchanged. A communication failure rebuilds the
        /// channel but does not resend Delta, since the server may already have applied it; the
        /// caller gets a COMException instead.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object po_result;
            try
            {
                po_result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull.Value, which COM interop marshals as a null
                // variant instead of an empty one.
                if (po_result == null) return System.DBNull.Value;
                return po_result;
            }
            catch (System.ServiceModel.FaultException e)
            {
                // FaultException derives from CommunicationException, so this clause has to stay
                // ahead of the reconnect clause; otherwise a server-side fault would trigger a
                // reconnect.
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                // The reconnect runs inside the catch block, so its failure, including a failed
                // re-login, leaves this method without being wrapped by the clauses below.
                InicializaServer();
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (TimeoutException e)
            {
                // A timeout is not a CommunicationException, so it reaches this clause without
                // reconnecting; the caller sees the type name followed by the Message text.
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + this.Message);
            }
            catch (Exception e)
            {
                // Any other exception keeps its type name as a prefix, for example an invalid cast
                // yields System.InvalidCastException directly followed by its message.
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Normalizes COM inputs before the call: a null CommandText becomes an empty string, and
        /// Params always reaches the service as an object array. The caller's Params is set to an
        /// empty string when the call returns.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            object[] pvdata_in;
            object PxDataOut;

            if (CommandText == null)
                CommandText = "";

            // DBNull becomes an empty string here and is then wrapped below, so the service
            // receives a one-element array holding an empty string.
            if (Params is DBNull)
                Params = "";

            // An array is sent as is; any other single value is wrapped, so an integer 5 travels
            // as a one-element array containing 5.
            if (Params is object[])
            {
                pvdata_in = (object[])Params;
            }
            else
            {
                pvdata_in = new object[1];
                pvdata_in[0] = Params;
            }

            try
            {
                // pvdata_in is passed by ref, but the array the service returns is not copied back
                // to the caller's Params.
                PxDataOut = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pvdata_in, ref OwnerData);
                Params = "";
                return PxDataOut;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                InicializaServer();
                // Repeats the call with the same normalized array on the new channel; a failure
                // here is not handled by the sibling catch clauses and leaves the method as the
                // raw exception.
                PxDataOut = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pvdata_in, ref OwnerData);
                Params = "";
                return PxDataOut;
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + this.Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Data must be DBNull or an object array; the cast runs before the try, so any other type
        /// escapes as an InvalidCastException rather than a COMException.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] vDataIn;
            if (!(Data is DBNull))
                vDataIn = (object[])Data;
            else
            {
                // DBNull is sent as a one-element array holding an empty string, the same shape
                // Generic uses.
                vDataIn = new object[1];
                vDataIn[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, vDataIn);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                InicializaServer();
                // Repeated once on the reconnected channel with the same array.
                return com.AS_DataRequest(ProviderName, vDataIn);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + this.Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
            finally
            {
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                // Takes no arguments, so the repeat after reconnecting needs no saved input.
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + this.Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
            finally
            {
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                // OwnerData is ref and receives the service's value, including when the call is
                // repeated after reconnecting.
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + this.Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
            finally
            {
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                // Row is forwarded as is, without the DBNull or array normalization applied to
                // other inputs.
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);

            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + this.Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Params and OwnerData are ref and take the service's returned values, unlike
        /// AS_GetRecords, which resets Params.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                // The command is not sent again: the server may already have executed it.
                InicializaServer();
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + this.Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
            finally
            {
            }
        }

        #endregion

        #region Members from IKSlPrumaWCF




        /// <summary>
        /// Logs in on the current channel and returns the service's status unchanged;
        /// InicializaServer treats zero as success. It does not reconnect on a communication
        /// failure, so a failed replay during InicializaServer ends as a COMException instead of
        /// reconnecting again.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {

            try
            {
                // Saved before the cast and the call, so even a request that fails becomes the one
                // replayed on the next reconnect.
                g_data_in = p_data_in;

                // p_data_in must be an object array; otherwise the cast throws inside the try and
                // surfaces as a COMException.
                object[] peticion = (object[])p_data_in;
                object[] respuesta;
                int exito = com.ProgramLogin(peticion, out respuesta, out p_txtError);
                p_data_out = respuesta;
                return exito;
            }

            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                if (((System.ServiceModel.IClientChannel)com).State == System.ServiceModel.CommunicationState.Opened)
                    throw new System.Runtime.InteropServices.COMException(e.Message);
                else
                    throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (TimeoutException e)
            {
                // Unlike the other methods, the messages here carry no type name, and a timeout
                // does not append the Message text.
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            finally
            {
            }
        }


        /// <summary>
        /// Sends an object array and returns the service's status, passing its output array back as
        /// the out value.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] pvdata_in;

            // DBNull becomes a one-element array holding an empty string; any other value must
            // already be an object array, since the cast below runs outside the try.
            if (pDataIN is DBNull)
            {
                pvdata_in = new object[1];
                pvdata_in[0] = "";
            }
            else
                pvdata_in = (object[])pDataIN;
            object[] respuesta;
            int exito;
            try
            {
                exito = com.Generic(pvdata_in, out respuesta);
                pDataOUT = respuesta;
                return exito;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                InicializaServer();
                // Repeated once after reconnecting; pDataOUT is assigned only when a call returns.
                exito = com.Generic(pvdata_in, out respuesta);
                pDataOUT = respuesta;
                return exito;

            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + this.Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
            finally
            {
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                // Returns the service's DateTime as received; the repeat after reconnecting is
                // equally argument-free.
                return com.BuscarFechaServidor();

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                InicializaServer();
                return com.BuscarFechaServidor();
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + this.Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
            finally
            {
            }
        }
        /// <summary>
        /// Forwards the program code unchanged; unlike AS_Execute, it is sent again after a
        /// reconnect.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                InicializaServer();
                com.ActualizarSalidas(pStCodProg);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + this.Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
            finally
            {
            }
        }
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {

            try
            {
                // The cast sits inside the try, so a value that is not an object array becomes a
                // COMException naming InvalidCastException, unlike the cast in AS_DataRequest.
                object[] peticion = (object[])pArrPrograma;
                object[] respuesta;
                com.BuscarPathProgramaArreglo(peticion, pStParams, pStTipUsua, pStCodUsua, out respuesta);
                pDataOUT = respuesta;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                InicializaServer();
                // The try block's locals are out of scope here, so the array is cast again for the
                // repeated call.
                object[] peticion = (object[])pArrPrograma;
                object[] respuesta;
                com.BuscarPathProgramaArreglo(peticion, pStParams, pStTipUsua, pStCodUsua, out respuesta);
                pDataOUT = respuesta;
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + this.Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
            finally
            {
            }
        }
        public int GenerarRMT(object pDataIN)
        {
            object[] pvdata_in;

            try
            {
                pvdata_in = (object[])pDataIN;
                return com.GenerarRMT(pvdata_in);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                InicializaServer();
                // The input cast is repeated because pvdata_in, assigned only inside the try, is
                // not definitely assigned in this catch block.
                pvdata_in = (object[])pDataIN;
                return com.GenerarRMT(pvdata_in);

            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + this.Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
            finally
            {
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            object[] pvdata_in;
            try
            {
                // Same pattern as GenerarRMT, with no result: the array is forwarded unchanged and
                // cast again before the repeat.
                pvdata_in = (object[])pDataIN;
                com.AsignaEmpresa(pvdata_in);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                InicializaServer();
                pvdata_in = (object[])pDataIN;
                com.AsignaEmpresa(pvdata_in);

            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + this.Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
            finally
            {
            }
        }
        /// <summary>
        /// Returns the service's status with its output array and error text passed back through
        /// the out parameters; these are assigned only on a normal return.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            object[] pvdata_in;
            object[] pvdata_out;
            try
            {
                pvdata_in = (object[])pDataIN;
                int exito = com.EjecutarSQL(pvdata_in, out pvdata_out, out pStError);
                pDataOUT = pvdata_out;
                return exito;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                InicializaServer();
                pvdata_in = (object[])pDataIN;
                int exito = com.EjecutarSQL(pvdata_in, out pvdata_out, out pStError);
                pDataOUT = pvdata_out;
                return exito;
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + this.Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
            finally
            {
            }
        }

        #region RUTINAS DE INICIALIZACION Y FINALIZACION



        void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        #endregion

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases the channel: a Faulted one is aborted and any other is closed gracefully; com
        /// is not cleared, so later calls go to a closed channel.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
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
