namespace KBpGrpreBD.Tests
{
    using System;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.ServiceModel;
    using Xunit;
    using StandIn = KBpGrpreWCF.KBpGrpreWCF;

    /// <summary>The stand-in server, opened in-process on a free port, idle time 1 s.</summary>
    public class ServerFixture : IDisposable
    {
        readonly ServiceHost host;
        public readonly string Port;

        public ServerFixture()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Port = port.ToString();
            host = StandIn.Open(port, TimeSpan.FromSeconds(1));
        }

        /// <summary>A client as the caller joins it: Set_Appserver, then ProgramLogin.</summary>
        public KBpGrpre Login(string user)
        {
            var kb = new KBpGrpre();
            kb.Set_Appserver("localhost", Port);
            Assert.Equal(0, kb.ProgramLogin(new object[] { user, "clave" }, out _, out _));
            return kb;
        }

        /// <summary>The lines the stand-in printed for one operation that hold the text.</summary>
        public static string[] Calls(string operation, string text)
        {
            lock (StandIn.Calls)
                return StandIn.Calls.Where(l => l.StartsWith(operation + " ") && l.Contains(text)).ToArray();
        }

        public void Dispose() => host.Abort();
    }

    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<ServerFixture> { }
}
