using System;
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

        [Fact]
        public void ProgramLogin_AceptaUsuarioYRechazaVacio()
        {
            object dataOut;
            string txtError;
            KSoTicon ticon = new KSoTicon();
            ticon.Set_Appserver("localhost", servidor.Puerto);
            Assert.Equal(0, ticon.ProgramLogin(new object[] { "ana" }, out dataOut, out txtError));
            Assert.Equal("", txtError);

            KSoTicon rechazado = new KSoTicon();
            rechazado.Set_Appserver("localhost", servidor.Puerto);
            Assert.NotEqual(0, rechazado.ProgramLogin(new object[] { "" }, out dataOut, out txtError));
            Assert.Equal("Usuario no valido", txtError);
        }
    }
}
