/*
 * xUnit tests that drive KNmCaumt against ServidorKNmCaumt through the Servidor class fixture, so
 * every test here shares one host and its static per-provider rows. Most tests take a logged-in
 * client from Cliente, while the login and no-session tests use Conectar, which skips
 * ProgramLogin. Each test that stores rows uses its own provider name, so rows added by other
 * tests don't change its counts. Server faults are expected to reach the client as COMException,
 * with the fault text or the exception's type name in the message.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Xunit;

namespace KNmCaumtBD.Tests
{
    public class KNmCaumtTests : IClassFixture<Servidor>
    {
        private readonly Servidor servidor;

        public KNmCaumtTests(Servidor servidor)
        {
            this.servidor = servidor;
        }

        private static byte[] Paquete(string texto)
        {
            return Encoding.UTF8.GetBytes(texto);
        }

        /// <summary>
        /// Gives a logged-in client whose provider holds the rows "1;Ana" and "2;Luis". Rows
        /// accumulate per provider on the shared server, so two tests using the same name would see
        /// four rows.
        /// </summary>
        private KNmCaumt ClienteConFilas(string proveedor)
        {
            KNmCaumt cliente = servidor.Cliente();
            int errores;
            object owner = "";
            cliente.AS_ApplyUpdates(proveedor, Paquete("1;Ana\n2;Luis"), -1, out errores, ref owner);
            return cliente;
        }

        [Fact]
        public void ProgramLogin_acepta_un_usuario_y_rechaza_uno_vacio()
        {
            object datos;
            string error;
            Assert.Equal(0, servidor.Conectar().ProgramLogin(new object[] { "ana", "clave" }, out datos, out error));
            Assert.Equal(new object[] { "ana" }, (object[])datos);
            // A second, separate caller with an empty user name is refused with result 1 and the
            // server's reason.
            Assert.Equal(1, servidor.Conectar().ProgramLogin(new object[] { "", "clave" }, out datos, out error));
            Assert.Equal("Usuario vacio", error);
        }

        [Fact]
        public void Una_llamada_sin_login_da_COMException_con_el_texto_del_servidor()
        {
            // Conectar's client never logged in, so the server's session check throws, and its
            // fault text is expected as the exception message.
            COMException ex = Assert.Throws<COMException>(() => servidor.Conectar().BuscarFechaServidor());
            Assert.Equal("Sesion no iniciada", ex.Message);
        }

        [Fact]
        public void AS_ApplyUpdates_y_AS_GetRecords_devuelven_las_filas()
        {
            KNmCaumt cliente = servidor.Cliente();
            int errores;
            object owner = "";
            // The server returns null here; the client is expected to hand that back as
            // DBNull.Value.
            Assert.Equal(DBNull.Value, cliente.AS_ApplyUpdates("aplicar", Paquete("1;Ana\n2;Luis"), -1, out errores, ref owner));
            Assert.Equal(0, errores);

            int registros;
            object parametros = DBNull.Value;
            // A null CommandText is expected to match every row, so both rows come back joined by
            // a newline. With parametros as DBNull.Value, both parametros and owner are expected
            // back as empty strings.
            object paquete = cliente.AS_GetRecords("aplicar", -1, out registros, 0, null, ref parametros, ref owner);
            Assert.Equal("1;Ana\n2;Luis", Encoding.UTF8.GetString((byte[])paquete));
            Assert.Equal(2, registros);
            Assert.Equal("", parametros);
            Assert.Equal("", owner);

            // The server joins Params with commas into OwnerData, so a single "v" is expected to
            // come back in owner.
            parametros = "v";
            cliente.AS_GetRecords("aplicar", -1, out registros, 0, "", ref parametros, ref owner);
            Assert.Equal("v", owner);
        }

        [Fact]
        public void AS_RowRequest_y_AS_GetProviderNames_responden_del_proveedor()
        {
            KNmCaumt cliente = ClienteConFilas("fila");
            object owner = "";
            // The server returns the first row that starts with the sent bytes, so "2;" selects
            // "2;Luis".
            object fila = cliente.AS_RowRequest("fila", Paquete("2;"), 0, ref owner);
            Assert.Equal("2;Luis", Encoding.UTF8.GetString((byte[])fila));
            // Provider names come back as one comma-separated string listing only providers that
            // hold rows.
            Assert.Contains("fila", ((string)cliente.AS_GetProviderNames()).Split(','));
        }

        [Fact]
        public void AS_Execute_quita_filas_y_AS_GetParams_cuenta_las_que_quedan()
        {
            KNmCaumt cliente = ClienteConFilas("ejecutar");
            object parametros = "";
            object owner = "";
            // Rows containing the command text are removed and their count comes back in
            // parametros. "Ana" removes "1;Ana", leaving one row for AS_GetParams to count.
            cliente.AS_Execute("ejecutar", "Ana", ref parametros, ref owner);
            Assert.Equal(1, parametros);
            Assert.Equal(1, cliente.AS_GetParams("ejecutar", ref owner));
        }

        [Fact]
        public void AS_DataRequest_envia_un_arreglo_y_rechaza_lo_que_no_lo_es()
        {
            KNmCaumt cliente = servidor.Cliente();
            Assert.Equal("a,b", cliente.AS_DataRequest("datos", new object[] { "a", "b" }));
            // DBNull.Value is expected to travel as an empty array, which the server joins to "".
            // A plain string is no array, so the call is expected to fail with
            // InvalidCastException named in the message.
            Assert.Equal("", cliente.AS_DataRequest("datos", DBNull.Value));
            COMException ex = Assert.Throws<COMException>(() => cliente.AS_DataRequest("datos", "texto"));
            Assert.StartsWith("System.InvalidCastException", ex.Message);
        }

        [Fact]
        public void Generic_envia_un_arreglo_o_DBNull_como_un_texto_vacio()
        {
            KNmCaumt cliente = servidor.Cliente();
            object salida;
            Assert.Equal(2, cliente.Generic(new object[] { "a", "b" }, out salida));
            Assert.Equal(new object[] { "b", "a" }, (object[])salida);
            // DBNull.Value is expected to reach the server as a single empty string, so the
            // reversed array holds that one element and the count is 1.
            Assert.Equal(1, cliente.Generic(DBNull.Value, out salida));
            Assert.Equal(new object[] { "" }, (object[])salida);
        }

        [Fact]
        public void EjecutarSQL_devuelve_los_parametros_o_el_motivo()
        {
            KNmCaumt cliente = servidor.Cliente();
            object salida;
            string error;
            // The first element is the SQL text and the server returns the remaining elements,
            // here only "x". An empty text gives result 1 with the server's reason.
            Assert.Equal(0, cliente.EjecutarSQL(new object[] { "update t set a = ?", "x" }, out salida, out error));
            Assert.Equal(new object[] { "x" }, (object[])salida);
            Assert.Equal(1, cliente.EjecutarSQL(new object[] { "" }, out salida, out error));
            Assert.Equal("Texto SQL vacio", error);
        }

        [Fact]
        public void BuscarFechaServidor_devuelve_la_hora_del_servidor()
        {
            DateTime fecha = servidor.Cliente().BuscarFechaServidor();
            // Server and test run on one machine, so only a one-minute window either side of the
            // local clock is checked.
            Assert.InRange(fecha, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas_y_GenerarRMT_llegan_al_servidor()
        {
            KNmCaumt cliente = servidor.Cliente();
            cliente.ActualizarSalidas("P01");
            // The server returns the number of elements sent, three here.
            Assert.Equal(3, cliente.GenerarRMT(new object[] { "a", "b", "c" }));
        }

        [Fact]
        public void BuscarPathProgramaArreglo_usa_la_empresa_asignada()
        {
            KNmCaumt cliente = servidor.Cliente();
            object salida;
            // AsignaEmpresa must come first, because each path is built from the company in this
            // session, a slash, the program name and ".exe".
            cliente.AsignaEmpresa(new object[] { "E1" });
            cliente.BuscarPathProgramaArreglo(new object[] { "P1", "P2" }, "", "", "", out salida);
            Assert.Equal(new object[] { "E1/P1.exe", "E1/P2.exe" }, (object[])salida);
        }

        [Fact]
        public void Dispose_sin_canal_no_hace_nada_y_con_canal_lo_cierra()
        {
            // Disposing a client that never called Set_Appserver must not throw. After a connected
            // client is disposed, its next call is expected to fail with ObjectDisposedException
            // named in the message.
            new KNmCaumt().Dispose();
            KNmCaumt cliente = servidor.Cliente();
            cliente.Dispose();
            COMException ex = Assert.Throws<COMException>(() => cliente.BuscarFechaServidor());
            Assert.StartsWith("System.ObjectDisposedException", ex.Message);
        }
    }
}
