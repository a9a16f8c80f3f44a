using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KSlPrumaBD.Tests
{
    /// <summary>
    /// Each test uses KSlPruma as the desktop host does: Set_Appserver, ProgramLogin, then the call.
    /// </summary>
    public class KSlPrumaTests : IClassFixture<AppServerFixture>
    {
        readonly AppServerFixture server;

        public KSlPrumaTests(AppServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// A null port means the fixture's server. A DroppingProxy's port routes the calls through
        /// the proxy instead.
        /// </summary>
        KSlPruma Connect(string port = null)
        {
            var pruma = new KSlPruma();
            pruma.Set_Appserver("127.0.0.1", port ?? server.Port);
            return pruma;
        }

        KSlPruma LoggedIn(string port = null)
        {
            var pruma = Connect(port);
            object dataOut;
            string error;
            Assert.Equal(0, pruma.ProgramLogin(new object[] { AppServerFixture.User, AppServerFixture.Password }, out dataOut, out error));
            return pruma;
        }

        [Fact]
        public void ProgramLogin_AcceptsTheRightPasswordOnly()
        {
            object dataOut;
            string error;
            using (var pruma = Connect())
            {
                Assert.NotEqual(0, pruma.ProgramLogin(new object[] { AppServerFixture.User, "mala" }, out dataOut, out error));
                Assert.Equal("Usuario o clave no válidos", error);
                Assert.Equal(0, pruma.ProgramLogin(new object[] { AppServerFixture.User, AppServerFixture.Password }, out dataOut, out error));
                Assert.Equal(new object[] { AppServerFixture.User }, (object[])dataOut);
            }
        }

        [Fact]
        public void Generic_SendsDBNullAsOneEmptyString()
        {
            object dataOut;
            using (var pruma = LoggedIn())
            {
                Assert.Equal(0, pruma.Generic(new object[] { "a", 2 }, out dataOut));
                Assert.Equal(new object[] { AppServerFixture.User, null, "a", 2 }, (object[])dataOut);
                // DBNull.Value passed as the whole input is expected to reach the server as one
                // empty string.
                Assert.Equal(0, pruma.Generic(DBNull.Value, out dataOut));
                Assert.Equal(new object[] { AppServerFixture.User, null, "" }, (object[])dataOut);
            }
        }

        [Fact]
        public void BuscarFechaServidor_ReturnsTheServersDate()
        {
            // Both processes run on one machine, so the server's date must fall within a minute of
            // the test's clock.
            using (var pruma = LoggedIn())
                Assert.InRange(pruma.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas_ReachesTheServer()
        {
            using (var pruma = LoggedIn())
                pruma.ActualizarSalidas("PRG01");
            Assert.True(server.WaitForLine("ActualizarSalidas PRG01 " + AppServerFixture.User));
        }

        [Fact]
        public void BuscarPathProgramaArreglo_ReturnsAPathForEachProgram()
        {
            object dataOut;
            using (var pruma = LoggedIn())
                pruma.BuscarPathProgramaArreglo(new object[] { "nomina", "personal" }, "", "U", AppServerFixture.User, out dataOut);
            Assert.Equal(new object[] { "programas/nomina.exe", "programas/personal.exe" }, (object[])dataOut);
        }

        [Fact]
        public void GenerarRMT_ReturnsTheServersResult()
        {
            using (var pruma = LoggedIn())
                Assert.Equal(3, pruma.GenerarRMT(new object[] { "a", "b", "c" }));
        }

        [Fact]
        public void AsignaEmpresa_SetsTheSessionsCompany()
        {
            object dataOut;
            using (var pruma = LoggedIn())
            {
                pruma.AsignaEmpresa(new object[] { "EMP01" });
                pruma.Generic(new object[0], out dataOut);
            }
            Assert.Equal(new object[] { AppServerFixture.User, "EMP01" }, (object[])dataOut);
        }

        [Fact]
        public void EjecutarSQL_ReturnsTheAnswerOrTheServersError()
        {
            object dataOut;
            string error;
            using (var pruma = LoggedIn())
            {
                Assert.Equal(0, pruma.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
                Assert.Equal(new object[] { "SELECT 1", AppServerFixture.User }, (object[])dataOut);
                Assert.Equal(1, pruma.EjecutarSQL(new object[] { "" }, out dataOut, out error));
                Assert.Equal("Sentencia SQL vacía", error);
            }
        }

        [Fact]
        public void Providers_ForwardEachCallThroughIAppServer()
        {
            using (var pruma = LoggedIn())
            {
                // KSlPruma is used through its Midas.IAppServer interface, as a data-provider
                // client would use it.
                Midas.IAppServer provider = pruma;
                object owner = null;
                object parameters = DBNull.Value;
                int errors, records;
                Assert.Equal(DBNull.Value, provider.AS_ApplyUpdates("clientes", "uno", -1, out errors, ref owner));
                provider.AS_ApplyUpdates("clientes", "dos", -1, out errors, ref owner);
                Assert.Equal(0, errors);
                // A Count of -1 takes every record, joined by ";", so two updates give "uno;dos"
                // with RecsOut 2. The DBNull params are expected back as "".
                Assert.Equal("uno;dos", provider.AS_GetRecords("clientes", -1, out records, 0, null, ref parameters, ref owner));
                Assert.Equal(2, records);
                Assert.Equal("", parameters);
                Assert.Contains("clientes", ((string)provider.AS_GetProviderNames()).Split(','));
                Assert.Equal("", provider.AS_DataRequest("clientes", DBNull.Value));
                Assert.Equal(2, provider.AS_GetParams("clientes", ref owner));
                Assert.Equal("fila", provider.AS_RowRequest("clientes", "fila", 0, ref owner));
                parameters = "p";
                provider.AS_Execute("clientes", "DELETE", ref parameters, ref owner);
                Assert.Equal("DELETE", owner);
            }
        }

        [Fact]
        public void AS_ApplyUpdates_IsNotSentAgainWhenItsReplyIsLost()
        {
            object owner = null;
            object parameters = DBNull.Value;
            int errors, records;
            using (var proxy = new DroppingProxy(server.Port))
            using (var pruma = LoggedIn(proxy.Port))
            {
                Midas.IAppServer provider = pruma;
                proxy.DropNextReply = true;
                Assert.Throws<COMException>(() => provider.AS_ApplyUpdates("pedidos", "uno", -1, out errors, ref owner));
                Assert.Equal("uno", provider.AS_GetRecords("pedidos", -1, out records, 0, null, ref parameters, ref owner));
            }
        }

        [Fact]
        public void ACommunicationFailure_ReconnectsAndLogsInAgain()
        {
            object dataOut;
            using (var pruma = LoggedIn())
            {
                // Restarting the server drops its sessions and login state. The call is still
                // expected to succeed, which means the client must reconnect and log in again.
                // Company is null again in the new session.
                server.Stop();
                server.Start();
                Assert.Equal(0, pruma.Generic(new object[] { "otra vez" }, out dataOut));
            }
            Assert.Equal(new object[] { AppServerFixture.User, null, "otra vez" }, (object[])dataOut);
        }

        [Fact]
        public void ACallBeforeProgramLogin_FailsWithTheServersFault()
        {
            using (var pruma = Connect())
                Assert.Equal("Sesión no iniciada", Assert.Throws<COMException>(() => pruma.BuscarFechaServidor()).Message);
        }

        [Fact]
        public void ACallAfterDispose_Fails()
        {
            var pruma = LoggedIn();
            // After Dispose, any call is expected to fail with a COMException.
            pruma.Dispose();
            Assert.Throws<COMException>(() => pruma.GenerarRMT(new object[] { "a" }));
        }
    }
}
