/*
 * Checks KBpGrpre's ordinary calls against the fixture's server: login results, echoed arrays,
 * utility calls and the session state the server logs. Expected values follow from the server's
 * rules, which mostly echo the input array and return its length.
 */
namespace KBpGrpreBD.Tests
{
    using System;
    using Xunit;

    [Collection("server")]
    public class KBpGrpreTests
    {
        readonly ServerFixture server;
        public KBpGrpreTests(ServerFixture server) { this.server = server; }

        [Fact]
        public void ProgramLoginGivesSessionOrRefusal()
        {
            using (var kb = new KBpGrpre())
            {
                kb.Set_Appserver("localhost", server.Port);
                // An empty password is refused with result 1 and the server's reason in the out
                // string.
                Assert.Equal(1, kb.ProgramLogin(new object[] { "ana", "" }, out _, out string reason));
                Assert.Equal("Usuario o clave vacios", reason);
                // The same client then logs in with a valid pair, and the server returns the user
                // and its WCF session id.
                Assert.Equal(0, kb.ProgramLogin(new object[] { "ana", "clave" }, out object dataOut, out string error));
                var items = (object[])dataOut;
                Assert.Equal("ana", items[0]);
                Assert.NotEmpty((string)items[1]);
                Assert.Equal("", error);
            }
        }

        [Fact]
        public void GenericEchoesArrayAndSendsDBNullAsEmptyString()
        {
            using (var kb = server.Login("generic"))
            {
                Assert.Equal(2, kb.Generic(new object[] { "CONSULTA", 7 }, out object dataOut));
                Assert.Equal(new object[] { "CONSULTA", 7 }, (object[])dataOut);
                // DBNull is expected to go out as {""}, so the result is 1 and {""} is echoed
                // back.
                Assert.Equal(1, kb.Generic(DBNull.Value, out dataOut));
                Assert.Equal(new object[] { "" }, (object[])dataOut);
            }
        }

        [Fact]
        public void UtilityCallsReachTheServer()
        {
            using (var kb = server.Login("utilidades"))
            {
                // The server returns its own DateTime.Now on the same machine, so a one-minute
                // window suffices.
                Assert.InRange(kb.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
                Assert.Equal(3, kb.GenerarRMT(new object[] { 1, 2, 3 }));
                Assert.Equal(1, kb.EjecutarSQL(new object[] { "SELECT 1" }, out object dataOut, out string error));
                Assert.Equal(new object[] { "SELECT 1" }, (object[])dataOut);
                Assert.Equal("", error);
                kb.BuscarPathProgramaArreglo(new object[] { "NM01", "NM02" }, "-p", "A", "utilidades", out dataOut);
                // For each program the server builds "programas/" + name + ".exe " + params, so
                // NM01 with "-p" gives "programas/NM01.exe -p".
                Assert.Equal(new object[] { "programas/NM01.exe -p", "programas/NM02.exe -p" }, (object[])dataOut);
            }
        }

        [Fact]
        public void ActualizarSalidasAndAsignaEmpresaAreKept()
        {
            using (var kb = server.Login("salidas"))
            {
                kb.ActualizarSalidas("NM07");
                kb.AsignaEmpresa(new object[] { "EMP1", "Sede" });
                kb.BuscarFechaServidor();
                Assert.Single(ServerFixture.Calls("ActualizarSalidas salidas", "NM07"));
                // After AsignaEmpresa the server logs user@first element. A later line showing
                // salidas@EMP1 proves the company is kept in the session, and the empty text
                // matches any line.
                Assert.Single(ServerFixture.Calls("BuscarFechaServidor salidas@EMP1", ""));
            }
        }
    }
}
