/*
 * COM contract, under a fixed interface GUID, for a client of a remote service: the endpoint is
 * set first, then a login, then requests whose data travel as untyped objects and come back
 * through out parameters.
 */
using System;
using System.Runtime.InteropServices;
namespace KSlConvoBD
{
    [ComVisible(true)]
    [Guid("9EDDFD25-754F-42A7-9AAD-E53F378A436D")]
    public interface IKSlConvo
    {
        void Set_Appserver(string valueA, string valueB);
        /// <summary>
        /// Returns an integer result code; in KSlConvo a result of 1 marks a failed login.
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int LocalQuery(object pDataIn, out object pDataOut, out string pStError);
        int EjecProc(object pDataIn, out object pDataOut, out string pStError);
    }
}
