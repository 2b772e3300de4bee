/*
 * Runs KSlConvo against an in-process AppServerService that a class fixture starts once on a free
 * loopback port and shares across every test in the class. Each test builds its own client through
 * Connect, which only sets the server address, or through Login, which also logs in and asserts a
 * result of 0. Calls go through both the IKSlConvo and IAppServer interfaces. The tests check the
 * replies the server computes, how scalar and DBNull arguments reach it, that server faults
 * surface as COMException, and which calls recover when the server restarts on the same port.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;
using AppServer;
using KSlConvoBD;
using Midas;
using Xunit;

namespace KSlConvoBD.Tests
{
    public class AppServerFixture : IDisposable
    {
        public readonly int Port = FreePort();
        private readonly ServiceHost host;

        public AppServerFixture()
        {
            host = AppServerService.Start(Port);
        }

        /// <summary>
        /// Binding to port 0 lets the OS choose a free port, which is read back before the listener
        /// stops, so nothing holds the port until Start binds it.
        /// </summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            host.Close();
        }
    }

    public class KSlConvoTests : IClassFixture<AppServerFixture>
    {
        private readonly int port;

        public KSlConvoTests(AppServerFixture fixture)
        {
            port = fixture.Port;
        }

        /// <summary>
        /// No login happens here, so any call that needs a session fails on the server.
        /// </summary>
        private static KSlConvo Connect(int port)
        {
            var convo = new KSlConvo();
            ((IKSlConvo)convo).Set_Appserver("localhost", port.ToString());
            return convo;
        }

        /// <summary>
        /// The default user "ana" is the name the SQL test expects back from the server.
        /// </summary>
        private static KSlConvo Login(int port, string user = "ana")
        {
            KSlConvo convo = Connect(port);
            object dataOut;
            string error;
            Assert.Equal(0, ((IKSlConvo)convo).ProgramLogin(new object[] { user }, out dataOut, out error));
            return convo;
        }

        [Fact]
        public void ProgramLogin_ReturnsTheServersAnswer_AndOneWithTheReasonForAnEmptyUser()
        {
            IKSlConvo convo = Connect(port);
            object dataOut;
            string error;
            // The empty name is rejected with 1 and a reason, and the same client can still log in
            // afterwards.
            Assert.Equal(1, convo.ProgramLogin(new object[] { "" }, out dataOut, out error));
            Assert.Equal("Usuario vacio", error);
            Assert.Equal(0, convo.ProgramLogin(new object[] { "ana" }, out dataOut, out error));
            Assert.Equal(new object[] { "Bienvenido ana" }, (object[])dataOut);
        }

        [Fact]
        public void SqlCalls_CarryTheirStatementAndTheSessionsCompany()
        {
            IKSlConvo convo = Login(port);
            convo.AsignaEmpresa(new object[] { "EMP1" });
            object dataOut;
            string error;
            Assert.Equal(0, convo.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            // The server appends the session's user from Login and the company set by
            // AsignaEmpresa after the statement.
            Assert.Equal(new object[] { "SELECT 1", "ana", "EMP1" }, (object[])dataOut);
            Assert.Equal(0, convo.LocalQuery(new object[] { "SELECT 2" }, out dataOut, out error));
            Assert.Equal(new object[] { "SELECT 2", "ana", "EMP1" }, (object[])dataOut);
            Assert.Equal(0, convo.EjecProc(new object[] { "SP_X" }, out dataOut, out error));
            Assert.Equal(new object[] { "SP_X", "ana", "EMP1" }, (object[])dataOut);
        }

        [Fact]
        public void SessionCalls_ForwardTheirArguments()
        {
            IKSlConvo convo = Login(port);
            object dataOut;
            Assert.Equal(2, convo.Generic(new object[] { "a", "b" }, out dataOut));
            Assert.Equal(new object[] { "b", "a" }, (object[])dataOut);
            // Passing DBNull.Value instead of an array still gives a count of 1 and one
            // empty-string element back.
            Assert.Equal(1, convo.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, (object[])dataOut);
            convo.BuscarPathProgramaArreglo(new object[] { "NOMINA" }, "-x", "ADM", "U1", out dataOut);
            Assert.Equal(new object[] { "ADM/U1/NOMINA -x" }, (object[])dataOut);
            Assert.Equal(3, convo.GenerarRMT(new object[] { 1, 2, 3 }));
            convo.ActualizarSalidas("NOMINA");
            Assert.InRange(convo.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void DataProvider_AppliesAndReturnsPackets_AndWrapsItsArguments()
        {
            IAppServer convo = Login(port);
            byte[] delta = Encoding.UTF8.GetBytes("paquete");
            int errorCount, recsOut;
            object ownerData = "dueno";
            // The server returns null here, but the client gives DBNull.Value.
            Assert.Equal(DBNull.Value, convo.AS_ApplyUpdates("dspA", delta, 0, out errorCount, ref ownerData));
            Assert.Equal(0, errorCount);

            object parameters = 5;
            // The byte array applied under "dspA" comes back unchanged from AS_GetRecords.
            Assert.Equal(delta, convo.AS_GetRecords("dspA", -1, out recsOut, 0, null, ref parameters, ref ownerData));
            // The scalar 5 reaches the server as a one-element array, so the reply is "1 params:
            // 5", and parameters comes back as "".
            Assert.Equal("1 params: 5", ownerData);
            Assert.Equal("", parameters);
            parameters = DBNull.Value;
            convo.AS_GetRecords("dspA", -1, out recsOut, 0, null, ref parameters, ref ownerData);
            // DBNull also arrives as a single element that joins to nothing.
            Assert.Equal("1 params: ", ownerData);

            // Only "dspA" is listed, because each client has its own server session and its own
            // packets.
            Assert.Equal("dspA", convo.AS_GetProviderNames());
            ownerData = "dueno";
            Assert.Equal("dspA params of dueno", convo.AS_GetParams("dspA", ref ownerData));
            Assert.Equal("dspA row 2: fila", convo.AS_RowRequest("dspA", "fila", 2, ref ownerData));
            Assert.Equal("dspA 2 data: x,y", convo.AS_DataRequest("dspA", new object[] { "x", "y" }));
            Assert.Equal("dspA 1 data: ", convo.AS_DataRequest("dspA", DBNull.Value));
            parameters = 7;
            convo.AS_Execute("dspA", "DELETE", ref parameters, ref ownerData);
            Assert.Equal("dspA executed DELETE with 7", ownerData);
        }

        [Fact]
        public void Dispose_ClosesTheChannel()
        {
            KSlConvo convo = Login(port);
            convo.Dispose();
            // Once disposed, the client turns further calls into a COMException.
            Assert.Throws<COMException>(() => convo.BuscarFechaServidor());
        }

        [Fact]
        public void FaultFromTheServer_BecomesComExceptionWithItsText()
        {
            IKSlConvo convo = Connect(port);
            // GenerarRMT without a login hits the server's login check, and its fault text becomes
            // the exception message.
            var ex = Assert.Throws<COMException>(() => convo.GenerarRMT(new object[] { 1 }));
            Assert.Equal("Sesion no iniciada: llame a ProgramLogin primero", ex.Message);
        }

        [Fact]
        public void LostSession_ReconnectingCallsLogInAgain_OthersThrow()
        {
            // A separate server on its own port lets this test close and restart it without
            // touching the shared fixture.
            int lostPort = AppServerFixture.FreePort();
            ServiceHost host = AppServerService.Start(lostPort);
            // The "luis" session shows which user comes back after reconnecting, and each of the
            // four clients checks a different kind of call.
            KSlConvo sql = Login(lostPort, "luis"), records = Login(lostPort), generic = Login(lostPort), execute = Login(lostPort);
            // Restarting on the same port drops every server-side session, so the new instance
            // knows no user or company.
            host.Close();
            host = AppServerService.Start(lostPort);
            try
            {
                object dataOut, ownerData = "", parameters = "p";
                string error;
                Assert.Equal(0, ((IKSlConvo)sql).EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
                // The statement succeeds with "luis" and an empty company, so the reconnect logs
                // in again as the earlier user but does not restore the company.
                Assert.Equal(new object[] { "SELECT 1", "luis", "" }, (object[])dataOut);
                int recsOut;
                ((IAppServer)records).AS_GetRecords("dspA", -1, out recsOut, 0, "", ref parameters, ref ownerData);
                // AS_GetRecords also recovers after the restart.
                Assert.Equal("1 params: p", ownerData);
                // Generic and AS_Execute throw instead of reconnecting.
                Assert.Throws<COMException>(() => ((IKSlConvo)generic).Generic(new object[] { "a" }, out dataOut));
                Assert.Throws<COMException>(() => ((IAppServer)execute).AS_Execute("dspA", "", ref parameters, ref ownerData));
            }
            finally
            {
                // The restarted host is closed even when an assertion fails.
                host.Close();
            }
        }
    }
}
