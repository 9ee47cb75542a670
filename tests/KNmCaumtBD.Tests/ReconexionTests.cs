/*
 * Restarts the server on the same port under three logged-in clients, using a Servidor of its own,
 * and checks how three kinds of call behave when their session has been lost.
 */
using System;
using System.Runtime.InteropServices;
using KNmCaumtServer;
using Xunit;

namespace KNmCaumtBD.Tests
{
    public class ReconexionTests
    {
        [Fact]
        public void Tras_reiniciar_el_servidor_cada_llamada_sigue_su_camino()
        {
            using (Servidor servidor = new Servidor())
            {
                KNmCaumt registros = servidor.Cliente();
                KNmCaumt proveedores = servidor.Cliente();
                KNmCaumt login = servidor.Cliente();
                // The reopened host knows none of the earlier sessions. Its static rows persist,
                // but provider "reconexion" has none, so the count is 0.
                servidor.Host.Close();
                servidor.Host = ServidorKNmCaumt.Abrir("127.0.0.1", servidor.Puerto);

                // AS_GetRecords logs in again by itself and answers from the new server.
                int cuenta;
                object parametros = DBNull.Value;
                object owner = "";
                Assert.IsType<byte[]>(registros.AS_GetRecords("reconexion", -1, out cuenta, 0, "", ref parametros, ref owner));
                Assert.Equal(0, cuenta);

                // Unlike AS_GetRecords, this call is expected to fail with the timeout text
                // instead of logging in again.
                COMException ex = Assert.Throws<COMException>(() => proveedores.AS_GetProviderNames());
                Assert.Equal("System.TimeoutExceptionEl tiempo de inactividad ha sido superado, por favor ingrese nuevamente", ex.Message);

                object datos;
                string error;
                // A fresh login on the stale client is expected to return 0 with datos equal to 0
                // and a non-empty error.
                Assert.Equal(0, login.ProgramLogin(new object[] { "ana", "clave" }, out datos, out error));
                Assert.Equal(0, datos);
                Assert.NotEmpty(error);
            }
        }
    }
}
