// Plain stand-in for the application server that IKBpGrpreWCF talks to, which can't be had here.
// It serves the contract over net.tcp on this machine with simple rules, each result computed
// from the call's input, so that KBpGrpre's calls can run. It is not the real server.
namespace KBpGrpreWCF
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using System.Text;
    using System.Threading;
    using KBpGrpreBD.ServiceReference;

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KBpGrpreWCF : IKBpGrpreWCF
    {
        /// <summary>Every line printed, in order, so tests in the same process can read it.</summary>
        public static readonly List<string> Calls = new List<string>();
        static TimeSpan idle;

        string user, company;
        Timer idleTimer;
        readonly Dictionary<string, byte[]> packets = new Dictionary<string, byte[]>();

        /// <summary>Opens the host at net.tcp://localhost:port/IKBpGrpreWCF.</summary>
        public static ServiceHost Open(int port, TimeSpan idleTime)
        {
            idle = idleTime;
            var host = new ServiceHost(typeof(KBpGrpreWCF));
            host.AddServiceEndpoint(typeof(IKBpGrpreWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + port + "/IKBpGrpreWCF");
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8090;
            int seconds = args.Length > 1 ? int.Parse(args[1]) : 600;
            var host = Open(port, TimeSpan.FromSeconds(seconds));
            Console.WriteLine("IKBpGrpreWCF stand-in on port " + port + ", idle " + seconds + " s; Enter stops it");
            if (Console.ReadLine() == null)
                Thread.Sleep(Timeout.Infinite);
            host.Close();
        }

        static string Show(object value)
        {
            if (value is object[] items) return "{" + string.Join(", ", items.Select(Show)) + "}";
            if (value is byte[] bytes) return "bytes:" + Encoding.UTF8.GetString(bytes);
            return value == null ? "null" : value.ToString();
        }

        /// <summary>Prints the call, refuses it outside a logged-in session, and restarts the
        /// inactivity timer, which aborts the session's channel when it runs out.</summary>
        void Serve(string operation, params object[] args)
        {
            string line = operation + " " + (user ?? "-") + (company == null ? "" : "@" + company) + " " + Show(args);
            lock (Calls) Calls.Add(line);
            Console.WriteLine(line);
            if (user == null && operation != "ProgramLogin")
                throw new FaultException("Sesion no iniciada");
            var channel = OperationContext.Current.Channel;
            if (idleTimer == null)
                idleTimer = new Timer(_ => channel.Abort());
            idleTimer.Change(idle, Timeout.InfiniteTimeSpan);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Serve("ProgramLogin", pDataIN);
            pDataOUT = new object[0];
            if (pDataIN == null || pDataIN.Length < 2 || string.IsNullOrEmpty(pDataIN[0] as string) || string.IsNullOrEmpty(pDataIN[1] as string))
            {
                pStError = "Usuario o clave vacios";
                return 1;
            }
            user = (string)pDataIN[0];
            pDataOUT = new object[] { user, OperationContext.Current.SessionId };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Serve("Generic", pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Serve("EjecutarSQL", pDataIN);
            pDataOUT = pDataIN;
            pStError = "";
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Serve("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Serve("ActualizarSalidas", pStCodProg);
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Serve("AsignaEmpresa", pDataIN);
            company = Show(pDataIN[0]);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Serve("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(p => (object)("programas/" + p + ".exe " + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Serve("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Serve("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            packets[ProviderName] = (byte[])Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Serve("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            RecsOut = Params.Length;
            return packets.TryGetValue(ProviderName, out var packet) ? packet : Encoding.UTF8.GetBytes(CommandText);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Serve("AS_DataRequest", ProviderName, Data);
            return Data.Length;
        }

        public object AS_GetProviderNames()
        {
            Serve("AS_GetProviderNames");
            return string.Join(",", packets.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Serve("AS_GetParams", ProviderName, OwnerData);
            return packets.TryGetValue(ProviderName, out var packet) ? packet : null;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Serve("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Serve("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            OwnerData = CommandText;
        }
    }
}
