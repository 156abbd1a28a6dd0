/*
 * Declares the COM-visible contract of the client wrapper: channel setup, login and the business
 * calls a COM caller can make. Parameters typed object carry COM variant arrays, which the
 * implementing class casts to object[] before forwarding them to the service.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;

namespace KSlLprcoBD
{
	[ComVisible(true)]
	[Guid("CB098976-A524-4463-BD28-014B730E7291")]
	public interface IKSlLprco
	{
        void Set_Appserver(string valueA, string valueB);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int LocalQuery(object pDataIn, out object pDataOut, out string pStError);
	}
}
