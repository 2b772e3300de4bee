namespace KSlConvoBD.ServiceReference {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://kactus", ConfigurationName="ServiceReference.IKSlConvoWCF", SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface IKSlConvoWCF {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSlConvoWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKSlConvoWCF/AS_ApplyUpdatesResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSlConvoWCF/AS_GetRecords", ReplyAction="http://kactus/IKSlConvoWCF/AS_GetRecordsResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSlConvoWCF/AS_DataRequest", ReplyAction="http://kactus/IKSlConvoWCF/AS_DataRequestResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_DataRequest(string ProviderName, object[] Data);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSlConvoWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKSlConvoWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSlConvoWCF/AS_GetParams", ReplyAction="http://kactus/IKSlConvoWCF/AS_GetParamsResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSlConvoWCF/AS_RowRequest", ReplyAction="http://kactus/IKSlConvoWCF/AS_RowRequestResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSlConvoWCF/AS_Execute", ReplyAction="http://kactus/IKSlConvoWCF/AS_ExecuteResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSlConvoWCF/ProgramLogin", ReplyAction="http://kactus/IKSlConvoWCF/ProgramLoginResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSlConvoWCF/Generic", ReplyAction="http://kactus/IKSlConvoWCF/GenericResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSlConvoWCF/BuscarFechaServidor", ReplyAction="http://kactus/IKSlConvoWCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSlConvoWCF/ActualizarSalidas", ReplyAction="http://kactus/IKSlConvoWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSlConvoWCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKSlConvoWCF/BuscarPathProgramaArregloResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSlConvoWCF/GenerarRMT", ReplyAction="http://kactus/IKSlConvoWCF/GenerarRMTResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSlConvoWCF/AsignaEmpresa", ReplyAction="http://kactus/IKSlConvoWCF/AsignaEmpresaResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSlConvoWCF/EjecutarSQL", ReplyAction="http://kactus/IKSlConvoWCF/EjecutarSQLResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSlConvoWCF/LocalQuery", ReplyAction="http://kactus/IKSlConvoWCF/LocalQueryResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int LocalQuery(object[] pDataIn, out object[] pDataOut, out string pStError);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKSlConvoWCF/EjecProc", ReplyAction="http://kactus/IKSlConvoWCF/EjecProcResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int EjecProc(object[] pDataIn, out object[] pDataOut, out string pStError);
    }
}
