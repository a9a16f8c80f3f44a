/*
 * Declares the COM-visible contract, under a fixed interface GUID, that KSlPruma implements by
 * forwarding each member to a WCF service.
 */
namespace KSlPrumaBD
{
    using System.Runtime.InteropServices;

    [ComVisible(true), Guid("0AB572B4-9AC4-44FE-B571-DCF8A4A4A67E")]
    public interface IKSlPruma
    {
        /// <summary>
        /// KSlPruma needs this called before any other member, since it builds the channel they all
        /// use.
        /// </summary>
        void Set_Appserver(string valueA, string valueB);

        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        System.DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
