/*
 * Checks KBpGrpre's data-provider calls against the server the shared fixture opens, each test on
 * its own logged-in client. An update packet applied under a provider name is expected back from
 * GetRecords and GetParams, and the name is expected from GetProviderNames. The other calls are
 * expected to echo their input.
 */
namespace KBpGrpreBD.Tests
{
    using System;
    using System.Text;
    using Xunit;

    [Collection("server")]
    public class AppServerTests
    {
        readonly ServerFixture server;
        public AppServerTests(ServerFixture server) { this.server = server; }

        [Fact]
        public void AppliedPacketIsReturnedByGetRecordsGetParamsAndNamed()
        {
            using (var kb = server.Login("paquetes"))
            {
                object owner = "", parameters = new object[] { "p" };
                byte[] packet = Encoding.UTF8.GetBytes("paquete");
                // The server returns null here, and the client is expected to hand it back as
                // DBNull.
                Assert.Equal(DBNull.Value, kb.AS_ApplyUpdates("dspNomina", packet, 0, out int errors, ref owner));
                Assert.Equal(0, errors);
                // The server sets RecsOut to Params.Length, so the one-element array gives 1.
                Assert.Equal(packet, kb.AS_GetRecords("dspNomina", -1, out int recs, 0, "SELECT 1", ref parameters, ref owner));
                Assert.Equal(1, recs);
                // The server joins the provider names stored in this session. Each client has its
                // own session, so only dspNomina is listed.
                Assert.Equal("dspNomina", kb.AS_GetProviderNames());
                Assert.Equal(packet, kb.AS_GetParams("dspNomina", ref owner));
            }
        }

        [Fact]
        public void GetRecordsWrapsScalarAndDBNullParams()
        {
            using (var kb = server.Login("envueltos"))
            {
                object owner = "";
                // A scalar and DBNull are each expected to reach the server as a one-element
                // array, which gives recs 1. With no stored packet, the server returns the command
                // text's bytes.
                foreach (object value in new object[] { 5, DBNull.Value })
                {
                    object parameters = value;
                    Assert.Equal(Encoding.UTF8.GetBytes("SELECT 2"), kb.AS_GetRecords("dsp", -1, out int recs, 0, "SELECT 2", ref parameters, ref owner));
                    Assert.Equal(1, recs);
                    Assert.Equal("", parameters);
                }
                // Exactly one logged AS_GetRecords line for this user may hold {5}, which shows
                // that the scalar went as an array.
                Assert.Single(ServerFixture.Calls("AS_GetRecords envueltos", "{5}"));
            }
        }

        [Fact]
        public void DataRequestRowRequestAndExecute()
        {
            using (var kb = server.Login("proveedor"))
            {
                object owner = "", parameters = "";
                Assert.Equal(2, kb.AS_DataRequest("dsp", new object[] { "a", "b" }));
                // DBNull is expected to be sent as one element, so Data.Length gives 1.
                Assert.Equal(1, kb.AS_DataRequest("dsp", DBNull.Value));
                Assert.Equal("fila", kb.AS_RowRequest("dsp", "fila", 1, ref owner));
                kb.AS_Execute("dsp", "DELETE FROM T", ref parameters, ref owner);
                // The server writes the command text into OwnerData, which is expected to come
                // back through the ref.
                Assert.Equal("DELETE FROM T", owner);
            }
        }
    }
}
