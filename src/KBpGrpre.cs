/*
 * Exposes a COM-visible object that forwards each Midas IAppServer call and each IKBpGrpre call to
 * a WCF channel. Before forwarding, it converts Variant-style arguments such as DBNull or bare
 * values into the object arrays that the service contract expects. Set_Appserver must run first,
 * since it stores the host and port and opens the channel that every other member uses.
 * ProgramLogin stores its input so that, after a communication or timeout failure, some members
 * can rebuild the channel, replay that login through InicializaServer and retry the call once. All
 * other failures are rethrown as COMException, so COM clients receive an error result.
 */
namespace KBpGrpreBD
{
    using System;
    using System.ServiceModel;
    using System.ServiceModel.Description;
    using System.ServiceModel.Channels;
    using System.Runtime.InteropServices;
    using KactusDiscovery;
    using KBpGrpreBD.ServiceReference;

    /// <summary>
    /// AutoDual generates a dual class interface covering every public member, and the ProgId lets
    /// COM clients create the object by that name. The parameterless constructor is needed for COM
    /// creation, but it opens no channel.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("1E45EFCA-8F3E-4550-B0A8-5F96B72722E4")]
    [ProgId("KBpGrpreBD.KBpGrpre")]
    public class KBpGrpre : IKBpGrpre, Midas.IAppServer, IDisposable
    {
     /*Replace this with any message you 
       want to show on client side when server inactivity expires*/
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Proxy for the current channel, which stays null until Set_Appserver runs. A call made
        /// before then fails with a NullReferenceException, which the general catch clause turns
        /// into a COMException.
        /// </summary>
        IKBpGrpreWCF com;

        /// <summary>
        /// g_data_in holds the last login input, which InicializaServer replays; the other two
        /// fields receive the output and error text of that replay.
        /// </summary>
        object g_data_in, g_data_out;
        /// <summary>
        /// g_host and g_port keep the address from the last Set_Appserver call, so a reconnect
        /// rebuilds the same endpoint.
        /// </summary>
        string g_Txterror, g_host, g_port;

        public KBpGrpre() { }

        /// <summary>
        /// Rebuilds the channel for the stored address and replays the stored login, raising a
        /// login result of 1 as a COMException that carries the server's error text. ProgramLogin
        /// returns 0 on its own communication or timeout errors, so those cases do not throw here,
        /// and the caller's retry then runs on the new channel.
        /// </summary>
        void InicializaServer()
        {
            Set_Appserver(g_host, g_port);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }

        #region Miembros de IAppServer

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object resultado;
            // Catch order matters here. FaultException derives from CommunicationException, so it
            // has to be caught first for server faults to be reported without a reconnect.
            // TimeoutException belongs to neither of those two types.
            try
            {
                resultado = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result becomes DBNull.Value, so the COM caller receives a null Variant
                // instead of an empty one.
                if (resultado == null)
                    return DBNull.Value;
                return resultado;
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException ce)
            {
                /*Trying to initialize the appserver 
                 * in case of CommunicationException this may occur if inactivity is superd*/
                InicializaServer();
                // The retry runs inside the catch block, so a second failure leaves this method as
                // it is and is not wrapped by the catch clauses below.
                resultado = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (resultado == null)
                    return DBNull.Value;
                return resultado;
            }
            catch (TimeoutException Timeexception)
            {
                // Timeouts are handled the same way as communication errors here: reconnect,
                // replay the login and retry once.
                InicializaServer();
                resultado = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (resultado == null)
                    return DBNull.Value;
                return resultado;
            }
            catch (Exception ex)
            {
                // Any other error, including a failed cast of an argument, reaches COM as its type
                // name joined to its message with no separator.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut,
            int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // The contract needs a non-null command text and an object array, so the Variant
            // arguments are normalized before the call.
            if (CommandText == null) CommandText = "";
            if (Params is DBNull) Params = "";
            object[] arrParams;

            // An array is passed on unchanged. Any other value is wrapped below.
            if (Params is object[] && !(Params is DBNull))
            {
                arrParams = (object[])Params;
            }
            else
            {
                // For example, Params = 5 gives { 5 }, and a DBNull Params, already replaced by
                // "", gives { "" }.
                arrParams = new object[] { Params };
            }
            object resultado;

            try
            {
                resultado = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref OwnerData);
                // Params is reset to "" after each successful call, so the caller never sees what
                // the service wrote back into arrParams.
                Params = "";
                return resultado;
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException ce)
            {
                InicializaServer();
                resultado = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref OwnerData);
                Params = "";
                return resultado;
            }
            catch (TimeoutException Timeexception)
            {
                InicializaServer();
                resultado = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref OwnerData);
                Params = "";
                return resultado;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] arr;
            // This conversion sits outside the try. A Data value that is neither DBNull nor an
            // object array therefore raises an InvalidCastException directly instead of a
            // COMException.
            if (!(Data is DBNull)) arr = (object[])Data;
            else arr = new object[] { "" };
            try
            {
                return com.AS_DataRequest(ProviderName, arr);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException ce)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, arr);
            }
            catch (TimeoutException Timeexception)
            {
                // Here a timeout is not retried. It is reported as the exception type name
                // followed by the inactivity text held in Message.
                throw new COMException(Timeexception.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Follows the same rule as AS_DataRequest: one reconnect and retry on a communication
        /// error, and no retry on a timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException ce)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException Timeexception)
            {
                throw new COMException(Timeexception.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Uses the same retry rule as AS_GetProviderNames, and OwnerData travels to the service
        /// and back by reference. AS_RowRequest below follows this pattern too.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException ce)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException Timeexception)
            {
                throw new COMException(Timeexception.GetType().FullName + Message);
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
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException ce)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException Timeexception)
            {
                throw new COMException(Timeexception.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Does no reconnecting. Communication errors are reported with their own message, and
        /// timeouts with the inactivity text.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException ce)
            {
                throw new COMException(ce.Message);
            }
            catch (TimeoutException Timeexception)
            {
                throw new COMException(Timeexception.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        #endregion

        #region Miembros de IKBpUsuario

        public int ProgramLogin(object p_data_in, out object p_data_out,
                               out string p_txtError)
        {
            try
            {
                // Stored before the cast, so InicializaServer can replay this exact input after a
                // reconnect, even when this attempt fails.
                g_data_in = p_data_in;
                object[] pDataIN = (object[])p_data_in;
                object[] pDataOUT; //1.31
                // The contract uses typed object arrays, and the output array is assigned to the
                // object parameter so that COM receives it as a Variant.
                int resultado = com.ProgramLogin(pDataIN, out pDataOUT, out p_txtError); //1.31
                p_data_out = pDataOUT;//1.31
                return resultado;
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException ce)
            {
                // Transport failures do not throw here. The caller gets result 0, output 0 and the
                // exception message as error text, and InicializaServer does not treat this as a
                // failure because it checks only for 1.
                p_data_out = 0;
                p_txtError = ce.Message;
                return 0;
            }
            catch (TimeoutException Timeexception)
            {
                p_data_out = 0;
                p_txtError = Timeexception.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] p_data_in;
            // A DBNull input becomes { "" }, so the service always receives an array. Any other
            // non-array value fails the cast outside the try and is not converted to a
            // COMException.
            if (pDataIN is DBNull)
                p_data_in = new object[] { "" };
            else
                p_data_in = (object[])pDataIN;
            try
            {
                object[] pDataOUTaux; //1.31
                int resultado = com.Generic(p_data_in, out pDataOUTaux); //1.31
                pDataOUT = pDataOUTaux;//1.31                
                return resultado;
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException ce)
            {
                // Generic never reconnects, and both transport errors reach the caller with the
                // inactivity text.
                throw new COMException(ce.GetType().FullName + Message);
            }
            catch (TimeoutException Timeexception)
            {
                throw new COMException(Timeexception.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }  //1.31


        /// <summary>
        /// Passes through the DateTime returned by the service. Neither this member nor the members
        /// after it up to AsignaEmpresa reconnect, and they separate the type name and the message
        /// with two spaces.
        /// </summary>
        public System.DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException Ceexception)
            {
                throw new COMException(Ceexception.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException timeexception)
            {
                throw new COMException(timeexception.GetType().FullName + "  " + Message);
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
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException Ceexception)
            {
                throw new COMException(Ceexception.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException timeexception)
            {
                throw new COMException(timeexception.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        //ini: 1.32

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The cast sits inside the try here, so a non-array argument comes back as a
                // COMException that names InvalidCastException.
                object[] p_data_in = (object[])pArrPrograma;
                object[] pDataOUTAUX;
                com.BuscarPathProgramaArreglo(p_data_in, pStParams, pStTipUsua, pStCodUsua, out pDataOUTAUX);
                pDataOUT = pDataOUTAUX;
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException Ceexception)
            {
                throw new COMException(Ceexception.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException timeexception)
            {
                throw new COMException(timeexception.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }


        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] p_data_in = (object[])pDataIN;
                return com.GenerarRMT(p_data_in);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException Ceexception)
            {
                throw new COMException(Ceexception.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException timeexception)
            {
                throw new COMException(timeexception.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        //fin: 1.32

        //ini: 1.35
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] p_data_in = (object[])pDataIN;
                com.AsignaEmpresa(p_data_in);
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException Ceexception)
            {
                throw new COMException(Ceexception.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException timeexception)
            {
                throw new COMException(timeexception.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        //fin: 1.35


        //ini: 1.36R7   [CAMBIO EFECTUADO PARA QUE LA CONEXIÓN ANTE LA INACTIVIDAD NO SE PIERDA]  

        public void Set_Appserver(string host, string port)
        {
            g_host = host;
            g_port = port;
            // The previous proxy is aborted rather than closed, which drops it at once without
            // throwing, even when it is faulted. Its session does not carry over to the new
            // channel.
            if (com != null)
                ((IClientChannel)com).Abort();
            // ServiceWrapper builds the new proxy from the host and port, and every later call
            // uses this Channel until the next Set_Appserver. InicializaServer also calls this
            // method with the stored values.
            com = new ServiceWrapper<KBpGrpreBD.ServiceReference.IKBpGrpreWCF>
                        (host, port)
                        .Channel;
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            object[] p_data_in;
            object[] pDataOUTaux;
            int iResultado;
            try
            {
                // The cast sits inside the try and is repeated in each retry branch. C# requires
                // pDataOUT and pStError to be assigned on every path that reaches the return
                // below.
                p_data_in = (object[])pDataIN;
                iResultado = com.EjecutarSQL(p_data_in, out pDataOUTaux, out pStError);
                pDataOUT = pDataOUTaux;
            }
            catch (FaultException fe)
            {
                throw new COMException(fe.Message);
            }
            catch (CommunicationException ce)
            {
                // Both communication errors and timeouts reconnect and retry once, and a second
                // failure escapes the catch block unwrapped.
                InicializaServer();
                p_data_in = (object[])pDataIN;
                iResultado = com.EjecutarSQL(p_data_in, out pDataOUTaux, out pStError);
                pDataOUT = pDataOUTaux;
            }
            catch (TimeoutException Timeexception)
            {
                InicializaServer();
                p_data_in = (object[])pDataIN;
                iResultado = com.EjecutarSQL(p_data_in, out pDataOUTaux, out pStError);
                pDataOUT = pDataOUTaux;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }

            // Reached only when the first call or its single retry has succeeded.
            return iResultado;
        }
        //fin: 1.36R7
        #endregion

        #region Miembros de IClienteStateManagement
        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// Faulted channels are aborted, because Close on a faulted channel throws. Earlier
        /// channels were aborted when Set_Appserver replaced them.
        /// </summary>
        public void Dispose()
        {
            // com is null if Set_Appserver was never called, and then nothing needs releasing.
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
