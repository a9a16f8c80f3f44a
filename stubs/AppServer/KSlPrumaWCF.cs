// Stand-in for the application server's IKSlPrumaWCF service, one instance a session.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using KSlPrumaBD.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class KSlPrumaWCF : IKSlPrumaWCF
    {
        // Records of each provider, one store for all sessions.
        static readonly Dictionary<string, List<string>> providers = new Dictionary<string, List<string>>();

        string user;
        string company;

        void CheckLogin()
        {
            if (user == null)
                throw new FaultException("Sesión no iniciada");
        }

        static List<string> Records(string ProviderName)
        {
            List<string> records;
            if (!providers.TryGetValue(ProviderName, out records))
                providers[ProviderName] = records = new List<string>();
            return records;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            CheckLogin();
            lock (providers)
                Records(ProviderName).Add(Convert.ToString(Delta));
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            CheckLogin();
            lock (providers)
            {
                var records = Records(ProviderName);
                var taken = Count == -1 ? records.ToArray() : records.Take(Count).ToArray();
                RecsOut = taken.Length;
                return string.Join(";", taken);
            }
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            CheckLogin();
            return string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            CheckLogin();
            lock (providers)
                return string.Join(",", providers.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            CheckLogin();
            lock (providers)
                return Records(ProviderName).Count;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            CheckLogin();
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            CheckLogin();
            OwnerData = CommandText;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            if (pDataIN.Length == 2 && Equals(pDataIN[0], Program.User) && Equals(pDataIN[1], Program.Password))
            {
                user = Program.User;
                pDataOUT = new object[] { user };
                pStError = "";
                return 0;
            }
            pDataOUT = new object[0];
            pStError = "Usuario o clave no válidos";
            return 1;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            CheckLogin();
            pDataOUT = new object[] { user, company }.Concat(pDataIN).ToArray();
            return 0;
        }

        public DateTime BuscarFechaServidor()
        {
            CheckLogin();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            CheckLogin();
            Console.WriteLine("ActualizarSalidas " + pStCodProg + " " + user);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            CheckLogin();
            pDataOUT = pArrPrograma.Select(p => (object)("programas/" + p + ".exe")).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            CheckLogin();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            CheckLogin();
            company = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            CheckLogin();
            string sql = Convert.ToString(pDataIN[0]);
            if (string.IsNullOrEmpty(sql))
            {
                pDataOUT = new object[0];
                pStError = "Sentencia SQL vacía";
                return 1;
            }
            pDataOUT = new object[] { sql, user };
            pStError = "";
            return 0;
        }
    }
}
