using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using Xunit;

namespace KSoTiconBD.Tests
{
    public class KSoTiconTests : IClassFixture<AppServerProceso>
    {
        private AppServerProceso servidor;

        public KSoTiconTests(AppServerProceso servidor)
        {
            this.servidor = servidor;
        }

        /// <summary>
        /// Connects to the given server and logs in, failing the test unless ProgramLogin returns
        /// zero; the caller owns the returned client and must dispose it.
        /// </summary>
        private KSoTicon Conectar(AppServerProceso appServer, string usuario)
        {
            object dataOut;
            string txtError;
            KSoTicon ticon = new KSoTicon();
            ticon.Set_Appserver("localhost", appServer.Puerto);
            Assert.Equal(0, ticon.ProgramLogin(new object[] { usuario }, out dataOut, out txtError));
            return ticon;
        }

        [Fact]
        public void ProgramLogin_AceptaUsuarioYRechazaVacio()
        {
            object dataOut;
            string txtError;
            using KSoTicon ticon = new KSoTicon();
            ticon.Set_Appserver("localhost", servidor.Puerto);
            Assert.Equal(0, ticon.ProgramLogin(new object[] { "ana" }, out dataOut, out txtError));
            Assert.Equal("", txtError);

            using KSoTicon rechazado = new KSoTicon();
            rechazado.Set_Appserver("localhost", servidor.Puerto);
            Assert.NotEqual(0, rechazado.ProgramLogin(new object[] { "" }, out dataOut, out txtError));
            Assert.Equal("Usuario no valido", txtError);

            // A listener that is started but never answers: login against it must come back as a
            // nonzero result, not as an exception.
            TcpListener mudo = new TcpListener(IPAddress.Loopback, 0);
            mudo.Start();
            using KSoTicon sinRespuesta = new KSoTicon();
            sinRespuesta.Set_Appserver("localhost", ((IPEndPoint)mudo.LocalEndpoint).Port.ToString());
            Assert.NotEqual(0, sinRespuesta.ProgramLogin(new object[] { "ana" }, out dataOut, out txtError));
            mudo.Stop();
        }

        [Fact]
        public void AppServer_GuardaYLeeDatosDelProveedor()
        {
            using KSoTicon ticon = Conectar(servidor, "ana");
            int errores;
            int registros;
            object ownerData = null;
            object parametros = new object[] { "p1" };
            ticon.AS_ApplyUpdates("clientes", new object[] { "C001", "C002" }, 0, out errores, ref ownerData);
            // The stored delta comes back as the records, and the count is its length, 2.
            object datos = ticon.AS_GetRecords("clientes", -1, out registros, 0, "SELECT", ref parametros, ref ownerData);
            Assert.Equal(new object[] { "C001", "C002" }, datos);
            Assert.Equal(2, registros);

            parametros = new object[] { "p2" };
            // AS_Execute keeps its parameters under the provider name, so AS_GetParams returns
            // them, and the provider list holds both names, with clientes first.
            ticon.AS_Execute("pedidos", "UPDATE", ref parametros, ref ownerData);
            Assert.Equal(new object[] { "p2" }, ticon.AS_GetParams("pedidos", ref ownerData));
            Assert.Equal(new object[] { "clientes", "pedidos" }, ticon.AS_GetProviderNames());
            // RowRequest answers with the request type and the row as a pair, and DataRequest
            // gives back the data it was sent.
            Assert.Equal(new object[] { 1, "C001" }, ticon.AS_RowRequest("clientes", "C001", 1, ref ownerData));
            Assert.Equal(new object[] { "d" }, ticon.AS_DataRequest("clientes", new object[] { "d" }));
        }

        [Fact]
        public void AppServer_ConvierteEntradasYResultadosVacios()
        {
            using KSoTicon ticon = Conectar(servidor, "ana");
            int errores;
            int registros;
            object ownerData = null;
            object parametros = DBNull.Value;
            // The server returns null for AS_ApplyUpdates, and the client is expected to hand that
            // back as DBNull.Value.
            Assert.Equal(DBNull.Value, ticon.AS_ApplyUpdates("clientes", null, 0, out errores, ref ownerData));
            ticon.AS_GetRecords("clientes", -1, out registros, 0, null, ref parametros, ref ownerData);
            // DBNull.Value passed as parameters is expected to come back through the by-ref
            // argument as an empty string.
            Assert.Equal("", parametros);
            // DBNull.Value as data is expected to come back as a one-element array holding an
            // empty string.
            Assert.Equal(new object[] { "" }, ticon.AS_DataRequest("clientes", DBNull.Value));
        }

        [Fact]
        public void Generic_EnviaDBNullComoArregloVacio()
        {
            object dataOut;
            using KSoTicon ticon = Conectar(servidor, "ana");
            Assert.Equal(0, ticon.Generic(DBNull.Value, out dataOut));
            // The expected output is the logged-in user, then null for the company (none has been
            // set in this session), then an empty string that stands for the DBNull input.
            Assert.Equal(new object[] { "ana", null, "" }, dataOut);
        }

        [Fact]
        public void BuscarFechaServidor_DevuelveLaFechaDelServidor()
        {
            using KSoTicon ticon = Conectar(servidor, "ana");
            // Server and test run on the same machine, so a one-minute window either side of now
            // absorbs the call time.
            Assert.InRange(ticon.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas_ElErrorDelServidorLlegaComoCOMException()
        {
            using KSoTicon ticon = Conectar(servidor, "ana");
            ticon.ActualizarSalidas("NOMINA");
            // A FaultException thrown by the server is expected to reach the caller as a
            // COMException carrying the fault's text.
            COMException error = Assert.Throws<COMException>(() => ticon.ActualizarSalidas(""));
            Assert.Equal("Codigo de programa vacio", error.Message);
        }

        [Fact]
        public void BuscarPathProgramaArreglo_DevuelveUnPathPorPrograma()
        {
            object dataOut;
            using KSoTicon ticon = Conectar(servidor, "ana");
            ticon.BuscarPathProgramaArreglo(new object[] { "NOMINA", "CONTAB" }, "", "A", "ana", out dataOut);
            // Each path is type/user/program followed by the parameters string, which is empty
            // here.
            Assert.Equal(new object[] { "A/ana/NOMINA", "A/ana/CONTAB" }, dataOut);
        }

        [Fact]
        public void GenerarRMT_DevuelveElResultadoDelServidor()
        {
            using KSoTicon ticon = Conectar(servidor, "ana");
            // The server answers with the number of entries sent, 2.
            Assert.Equal(2, ticon.GenerarRMT(new object[] { "RMT01", "RMT02" }));
        }

        [Fact]
        public void AsignaEmpresa_QuedaEnLaSesion()
        {
            object dataOut;
            using KSoTicon ticon = Conectar(servidor, "ana");
            // The company lives in the server's per-session state, so the later Generic call in
            // the same session returns it right after the user.
            ticon.AsignaEmpresa(new object[] { "EMPRESA01" });
            ticon.Generic(new object[] { "x" }, out dataOut);
            Assert.Equal(new object[] { "ana", "EMPRESA01", "x" }, dataOut);
        }

        [Fact]
        public void EjecutarSQL_DevuelveDatosYTextoDeError()
        {
            object dataOut;
            string error;
            using KSoTicon ticon = Conectar(servidor, "ana");
            Assert.Equal(0, ticon.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Assert.Equal("SELECT 1", ((object[])dataOut)[0]);
            // An empty statement gives a nonzero result and the server's error text.
            Assert.NotEqual(0, ticon.EjecutarSQL(new object[] { "" }, out dataOut, out error));
            Assert.Equal("Sentencia SQL vacia", error);
        }

        [Fact]
        public void AS_GetRecords_ReconectaYRepiteElLogin()
        {
            // A private server is used because this test stops and restarts it, which would break
            // the sessions of tests using the shared fixture.
            using (AppServerProceso propio = new AppServerProceso())
            {
                using KSoTicon ticon = Conectar(propio, "ana");
                propio.Detener();
                // Iniciar starts a new process on the same port, so the earlier session and its
                // logged-in user no longer exist.
                propio.Iniciar();
                int registros;
                object ownerData = null;
                object parametros = DBNull.Value;
                // This is the first call after the restart; the Generic result below returns
                // "ana", which the new process can only know if the client logged in again.
                ticon.AS_GetRecords("clientes", -1, out registros, 0, "", ref parametros, ref ownerData);
                object dataOut;
                ticon.Generic(DBNull.Value, out dataOut);
                Assert.Equal("ana", ((object[])dataOut)[0]);
            }
        }

        [Fact]
        public void SinEnlace_GenericYAS_ExecuteLanzanCOMException()
        {
            using (AppServerProceso propio = new AppServerProceso())
            {
                using KSoTicon ticon = Conectar(propio, "ana");
                // The server is stopped and not restarted, so every call from here on must fail.
                propio.Detener();
                object dataOut;
                object parametros = null;
                object ownerData = null;
                COMException error = Assert.Throws<COMException>(() => ticon.Generic(DBNull.Value, out dataOut));
                // The message must contain the client's timeout text, not the raw communication
                // error.
                Assert.Contains("El tiempo de inactividad ha sido superado", error.Message);
                Assert.Throws<COMException>(() => ticon.AS_Execute("clientes", "UPDATE", ref parametros, ref ownerData));
            }
        }

        [Fact]
        public void Dispose_CierraElCanal()
        {
            object dataOut;
            using KSoTicon ticon = Conectar(servidor, "ana");
            // Disposing inside the using block means the using's own Dispose later runs on an
            // already disposed client; the next call is expected to fail with a COMException whose
            // text names ObjectDisposedException.
            ticon.Dispose();
            COMException error = Assert.Throws<COMException>(() => ticon.Generic(DBNull.Value, out dataOut));
            Assert.Contains("ObjectDisposedException", error.Message);
        }
    }
}
