/*
 * Declares the session-based WCF contract from which the client channel is built, with one
 * request-reply operation per remote call. Most operations register object[] as a known type, so
 * parameters typed as object can carry arrays. Any change to an Action, ReplyAction, namespace or
 * parameter shape here stops the client from matching the server unless the service changes in the
 * same way.
 */
namespace KBpGrpreBD.ServiceReference {
    /// <summary>
    /// SessionMode.Required keeps one server session per channel, so a replacement channel starts a
    /// fresh session and loses any state set on the old one. ConfigurationName ties the contract to
    /// a client endpoint section of that name whenever configuration is used.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.ServiceContractAttribute(Namespace="http://kactus", ConfigurationName="ServiceReference.IKBpGrpreWCF", SessionMode=global::System.ServiceModel.SessionMode.Required)]
    public interface IKBpGrpreWCF {
        
        /// <summary>
        /// ServiceKnownType(object[]) lets the serializer accept an object array where the contract
        /// declares object, as with Delta or OwnerData. Without it, such values fail serialization.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBpGrpreWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKBpGrpreWCF/AS_ApplyUpdatesResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
        
        /// <summary>
        /// Params is ref object[], so the array travels to the server and comes back in the reply,
        /// while RecsOut exists only in the reply.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBpGrpreWCF/AS_GetRecords", ReplyAction="http://kactus/IKBpGrpreWCF/AS_GetRecordsResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);
        
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBpGrpreWCF/AS_DataRequest", ReplyAction="http://kactus/IKBpGrpreWCF/AS_DataRequestResponse")]
        object AS_DataRequest(string ProviderName, object[] Data);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBpGrpreWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKBpGrpreWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBpGrpreWCF/AS_GetParams", ReplyAction="http://kactus/IKBpGrpreWCF/AS_GetParamsResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBpGrpreWCF/AS_RowRequest", ReplyAction="http://kactus/IKBpGrpreWCF/AS_RowRequestResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
        
        /// <summary>
        /// Returns nothing, yet Params and OwnerData are ref parameters, so their updated values
        /// still come back in the reply message.
        /// </summary>
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBpGrpreWCF/AS_Execute", ReplyAction="http://kactus/IKBpGrpreWCF/AS_ExecuteResponse")]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
        
        //1.30
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBpGrpreWCF/ProgramLogin", ReplyAction="http://kactus/IKBpGrpreWCF/ProgramLoginResponse")]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);
        
        /// <summary>
        /// pDataOUT is an out parameter, so it exists only in the reply, and the COM-facing class
        /// exposes it as a plain object.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBpGrpreWCF/Generic", ReplyAction="http://kactus/IKBpGrpreWCF/GenericResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);
        
        /// <summary>
        /// The DateTime result needs no known-type entry because it is a primitive type for the
        /// serializer.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBpGrpreWCF/BuscarFechaServidor", ReplyAction="http://kactus/IKBpGrpreWCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();
        
        /// <summary>
        /// This call, even though it returns nothing, waits for a reply message because the
        /// operation is not marked one-way, so server faults still reach the client.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBpGrpreWCF/ActualizarSalidas", ReplyAction="http://kactus/IKBpGrpreWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);
        
        //1.31
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBpGrpreWCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKBpGrpreWCF/BuscarPathProgramaArregloResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);
        
        //1.31
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBpGrpreWCF/GenerarRMT", ReplyAction="http://kactus/IKBpGrpreWCF/GenerarRMTResponse")]
        int GenerarRMT(object[] pDataIN);
        
        //1.35
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBpGrpreWCF/AsignaEmpresa", ReplyAction="http://kactus/IKBpGrpreWCF/AsignaEmpresaResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);
        
        //1.36R7
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKBpGrpreWCF/EjecutarSQL", ReplyAction="http://kactus/IKBpGrpreWCF/EjecutarSQLResponse")]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
    }
}
