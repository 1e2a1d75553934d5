/*
 * Declares the WCF service contract that KSoTicon calls through its com channel, with one
 * operation per forwarded method. Each operation's Action and ReplyAction must match the server's.
 * SessionMode.Required means a channel for this contract can only be built on a binding that
 * supports sessions.
 */
namespace KSoTiconBD.ServiceReference {

    /// <summary>
    /// ConfigurationName is the name under which WCF configuration refers to this contract. The
    /// Namespace forms the start of every Action below.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.ServiceContractAttribute(Namespace="http://kactus", ConfigurationName="ServiceReference.IKSoTiconWCF", SessionMode=global::System.ServiceModel.SessionMode.Required)]
    public interface IKSoTiconWCF
    {
        
        /// <summary>
        /// ServiceKnownType(object[]) lets parameters and results declared as object carry arrays.
        /// The operations without it, BuscarFechaServidor and ActualizarSalidas, exchange only a
        /// DateTime or a string.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSoTiconWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKSoTiconWCF/AS_ApplyUpdatesResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);

        /// <summary>
        /// Params is object[] here but object on the COM side, which is why KSoTicon.AS_GetRecords
        /// wraps a lone value in a one-element array before calling.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSoTiconWCF/AS_GetRecords", ReplyAction="http://kactus/IKSoTiconWCF/AS_GetRecordsResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string
            CommandText, ref object[] Params, ref object OwnerData);
        
        /// <summary>
        /// Data is an object[] as well, so KSoTicon.AS_DataRequest turns DBNull into { "" } to fit
        /// it.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSoTiconWCF/AS_DataRequest", ReplyAction="http://kactus/IKSoTiconWCF/AS_DataRequestResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_DataRequest(string ProviderName, object[] Data);
        
        /// <summary>
        /// Known types apply per operation, so the array of provider names needs its own
        /// declaration; without it the result fails to deserialize.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSoTiconWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKSoTiconWCF/AS_GetProviderNamesResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetProviderNames();
        
        /// <summary>
        /// OwnerData is ref, so a value the service sets travels back through KSoTicon.AS_GetParams
        /// to the COM caller.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSoTiconWCF/AS_GetParams", ReplyAction="http://kactus/IKSoTiconWCF/AS_GetParamsResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSoTiconWCF/AS_RowRequest", ReplyAction="http://kactus/IKSoTiconWCF/AS_RowRequestResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
        
        /// <summary>
        /// Params stays object here, so KSoTicon.AS_Execute passes the caller's value through
        /// without wrapping.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSoTiconWCF/AS_Execute", ReplyAction="http://kactus/IKSoTiconWCF/AS_ExecuteResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);

        /// <summary>
        /// The int result is the login status that InicializaServer compares with zero. pStError
        /// carries the text it raises when the status is not zero.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSoTiconWCF/ProgramLogin", ReplyAction="http://kactus/IKSoTiconWCF/ProgramLoginResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);
        
        /// <summary>
        /// KSoTicon.Generic replaces a DBNull input with { "" }, since pDataIN must be an array
        /// here.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSoTiconWCF/Generic", ReplyAction="http://kactus/IKSoTiconWCF/GenericResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);
        
        /// <summary>
        /// No known type is declared because the operation takes no arguments and returns only a
        /// DateTime.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSoTiconWCF/BuscarFechaServidor", ReplyAction="http://kactus/IKSoTiconWCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();

        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSoTiconWCF/ActualizarSalidas", ReplyAction="http://kactus/IKSoTiconWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);

        /// <summary>
        /// Returns nothing directly; its result comes back only through pDataOUT.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSoTiconWCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKSoTiconWCF/BuscarPathProgramaArregloResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSoTiconWCF/GenerarRMT", ReplyAction="http://kactus/IKSoTiconWCF/GenerarRMTResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSoTiconWCF/AsignaEmpresa", ReplyAction="http://kactus/IKSoTiconWCF/AsignaEmpresaResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);
        
        /// <summary>
        /// Like ProgramLogin, returns a status code, with error text in pStError and result data in
        /// pDataOUT.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSoTiconWCF/EjecutarSQL", ReplyAction="http://kactus/IKSoTiconWCF/EjecutarSQLResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);

    }
}
