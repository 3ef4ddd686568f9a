/*
 * Declares the COM-visible contract, with a fixed interface GUID, through which COM clients set
 * the service address, log in and forward generic calls, SQL execution and server date lookups.
 */
namespace KBpGrpreBD
{
    using System;
    using System.ServiceModel;
    using System.ServiceModel.Description;
    using System.Runtime.InteropServices;
    using KactusDiscovery;

    [Guid("D1AB0433-290D-428E-8407-CD70CA14E493")]
    [ComVisible(true)]
    public interface IKBpGrpre
    {
        /// <summary>
        /// Must be called before every other member, because the implementing class opens its
        /// channel here.
        /// </summary>
        void Set_Appserver(string host, string port);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
