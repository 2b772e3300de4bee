// Stand-in for the application server, a separate server program that can't be had: it serves the
// IKSlConvoWCF contract over net.tcp, one instance per session, and computes every reply from the
// request and from the session's user, company and the data packets applied per provider name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using KSlConvoBD.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServerService : IKSlConvoWCF
    {
        private string user;
        private string company = "";
        private readonly Dictionary<string, object> packets = new Dictionary<string, object>();

        public static ServiceHost Start(int port)
        {
            var host = new ServiceHost(typeof(AppServerService));
            host.AddServiceEndpoint(typeof(IKSlConvoWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + port + "/IKSlConvoWCF");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8090;
            ServiceHost host = Start(port);
            Console.WriteLine("Application server stand-in on net.tcp://localhost:" + port + "/IKSlConvoWCF; Enter ends it");
            Console.ReadLine();
            host.Close();
        }

        private void RequireLogin()
        {
            if (user == null)
                throw new FaultException("Sesion no iniciada: llame a ProgramLogin primero");
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string name = pDataIN.Length > 0 ? Convert.ToString(pDataIN[0]) : "";
            pDataOUT = new object[0];
            if (name == "")
            {
                pStError = "Usuario vacio";
                return 1;
            }
            user = name;
            pDataOUT = new object[] { "Bienvenido " + user };
            pStError = "";
            return 0;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            RequireLogin();
            company = Convert.ToString(pDataIN[0]);
        }

        private int Statement(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            RequireLogin();
            pDataOUT = pDataIN.Concat(new object[] { user, company }).ToArray();
            pStError = pDataIN.Length == 0 || Convert.ToString(pDataIN[0]) == "" ? "Sentencia vacia" : "";
            return pStError == "" ? 0 : 1;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            return Statement(pDataIN, out pDataOUT, out pStError);
        }

        public int LocalQuery(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Statement(pDataIn, out pDataOut, out pStError);
        }

        public int EjecProc(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Statement(pDataIn, out pDataOut, out pStError);
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            RequireLogin();
            pDataOUT = pDataIN.Reverse().ToArray();
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            RequireLogin();
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            RequireLogin();
            pDataOUT = pArrPrograma.Select(p => (object)(pStTipUsua + "/" + pStCodUsua + "/" + p + " " + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            RequireLogin();
            return pDataIN.Length;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            RequireLogin();
            packets[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            RequireLogin();
            object packet;
            packets.TryGetValue(ProviderName, out packet);
            RecsOut = packet == null ? 0 : 1;
            OwnerData = Params.Length + " params: " + string.Join(",", Params);
            return packet;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            RequireLogin();
            return ProviderName + " " + Data.Length + " data: " + string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            RequireLogin();
            return string.Join(",", packets.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            RequireLogin();
            return ProviderName + " params of " + OwnerData;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            RequireLogin();
            return ProviderName + " row " + RequestType + ": " + Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            RequireLogin();
            OwnerData = ProviderName + " executed " + CommandText + " with " + Params;
        }
    }
}
