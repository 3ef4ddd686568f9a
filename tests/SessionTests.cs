/*
 * Checks how KBpGrpre reports server faults and lost sessions. The server rejects calls before
 * login with a fault and aborts a session's channel after one second without calls. The tests
 * expect the fault text inside the COMException message. After a loss, some calls are expected to
 * log in again and succeed, while others report the inactivity message.
 */
namespace KBpGrpreBD.Tests
{
    using System;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;
    using Xunit;

    [Collection("server")]
    public class SessionTests
    {
        const string Inactivity = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        readonly ServerFixture server;
        public SessionTests(ServerFixture server) { this.server = server; }

        [Fact]
        public void CallBeforeProgramLoginCarriesServerReason()
        {
            using (var kb = new KBpGrpre())
            {
                kb.Set_Appserver("localhost", server.Port);
                var e = Assert.Throws<COMException>(() => kb.Generic(new object[] { "a" }, out _));
                Assert.Equal("Sesion no iniciada", e.Message);
            }
        }

        [Fact]
        public void NonArrayWhereArrayIsCastIsCOMException()
        {
            using (var kb = server.Login("rmt"))
            {
                // A string where an array is expected must surface as a COMException whose message
                // names InvalidCastException.
                var e = Assert.Throws<COMException>(() => kb.GenerarRMT("no es arreglo"));
                Assert.Contains("InvalidCastException", e.Message);
            }
        }

        [Fact]
        public void CallAfterDisposeIsCOMException()
        {
            var kb = server.Login("cierre");
            kb.Dispose();
            Assert.Throws<COMException>(() => kb.BuscarFechaServidor());
        }

        [Fact]
        public void LostSessionLogsInAgainOrReportsInactivity()
        {
            KBpGrpre sql = server.Login("perdida1"), records = server.Login("perdida2"), updates = server.Login("perdida3");
            KBpGrpre generic = server.Login("perdida4"), date = server.Login("perdida5");
            // Three seconds is past the fixture's one-second idle time, so the server has aborted
            // all five sessions' channels.
            Thread.Sleep(3000);

            Assert.Equal(1, sql.EjecutarSQL(new object[] { "SELECT 1" }, out object dataOut, out string error));
            Assert.Equal(new object[] { "SELECT 1" }, (object[])dataOut);
            object owner = "", parameters = "";
            Assert.Equal(Encoding.UTF8.GetBytes("SELECT 3"), records.AS_GetRecords("dsp", -1, out _, 0, "SELECT 3", ref parameters, ref owner));
            Assert.Equal(DBNull.Value, updates.AS_ApplyUpdates("dsp", new byte[] { 1 }, 0, out _, ref owner));
            // Each of the three users should show two ProgramLogin lines, one from the fixture and
            // one from the new login. The trailing comma in "{perdida1," keeps a longer name from
            // matching.
            foreach (var user in new[] { "perdida1", "perdida2", "perdida3" })
                Assert.Equal(2, ServerFixture.Calls("ProgramLogin", "{" + user + ",").Length);

            // Generic and BuscarFechaServidor are expected not to log in again but to fail with
            // the inactivity message.
            Assert.Contains(Inactivity, Assert.Throws<COMException>(() => generic.Generic(new object[] { "a" }, out _)).Message);
            Assert.Contains(Inactivity, Assert.Throws<COMException>(() => date.BuscarFechaServidor()).Message);
            // Reached only if every assertion above passed; otherwise these clients are not
            // disposed.
            foreach (var kb in new[] { sql, records, updates, generic, date })
                kb.Dispose();
        }
    }
}
