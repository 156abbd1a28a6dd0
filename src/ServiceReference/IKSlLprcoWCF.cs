/*
 * Declares the WCF service contract that the wrapper's channel speaks, with one operation for each
 * forwarded call. SessionMode.Required makes every channel carry a session, so a channel rebuilt
 * by the wrapper opens a new session, and the wrapper sends the login again on it. The Action and
 * ReplyAction strings must match the service exactly, or the server cannot dispatch the messages.
 * Operations with object-typed values are marked with ServiceKnownType(object[]), so arrays of
 * values can travel in the untyped slots the wrapper fills from COM data.
 */
namespace KSlLprcoBD.ServiceReference {
    
    
    /// <summary>
    /// Marked as generated code. Regenerating the service reference replaces this interface, so
    /// hand edits here are lost.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.ServiceContractAttribute(Namespace="http://kactus", ConfigurationName="ServiceReference.IKSlLprcoWCF", SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface IKSlLprcoWCF {
        
        /// <summary>
        /// ErrorCount is out and OwnerData is ref, so both come back in the reply message. Delta
        /// and the result are object-typed and depend on the known type to carry arrays.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSlLprcoWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKSlLprcoWCF/AS_ApplyUpdatesResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
        
        /// <summary>
        /// Params is a ref object[] here, which is why the wrapper always builds an array before
        /// calling and receives the server's array back in the same variable.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSlLprcoWCF/AS_GetRecords", ReplyAction="http://kactus/IKSlLprcoWCF/AS_GetRecordsResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSlLprcoWCF/AS_DataRequest", ReplyAction="http://kactus/IKSlLprcoWCF/AS_DataRequestResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_DataRequest(string ProviderName, object[] Data);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSlLprcoWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKSlLprcoWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSlLprcoWCF/AS_GetParams", ReplyAction="http://kactus/IKSlLprcoWCF/AS_GetParamsResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSlLprcoWCF/AS_RowRequest", ReplyAction="http://kactus/IKSlLprcoWCF/AS_RowRequestResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSlLprcoWCF/AS_Execute", ReplyAction="http://kactus/IKSlLprcoWCF/AS_ExecuteResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
        
        /// <summary>
        /// Returns the login result. The wrapper treats 1 as a failed login when it reconnects.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSlLprcoWCF/ProgramLogin", ReplyAction="http://kactus/IKSlLprcoWCF/ProgramLoginResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSlLprcoWCF/Generic", ReplyAction="http://kactus/IKSlLprcoWCF/GenericResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);
        
        /// <summary>
        /// A plain DateTime result needs no known-type entry.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSlLprcoWCF/BuscarFechaServidor", ReplyAction="http://kactus/IKSlLprcoWCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSlLprcoWCF/ActualizarSalidas", ReplyAction="http://kactus/IKSlLprcoWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSlLprcoWCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKSlLprcoWCF/BuscarPathProgramaArregloResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSlLprcoWCF/GenerarRMT", ReplyAction="http://kactus/IKSlLprcoWCF/GenerarRMTResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSlLprcoWCF/AsignaEmpresa", ReplyAction="http://kactus/IKSlLprcoWCF/AsignaEmpresaResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);
        
        /// <summary>
        /// EjecutarSQL and LocalQuery share the same signature: an input array goes in, an output
        /// array and error text come back, and an integer status is returned.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSlLprcoWCF/EjecutarSQL", ReplyAction="http://kactus/IKSlLprcoWCF/EjecutarSQLResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSlLprcoWCF/LocalQuery", ReplyAction="http://kactus/IKSlLprcoWCF/LocalQueryResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int LocalQuery(object[] pDataIn, out object[] pDataOut, out string pStError);
    }
}
