/*
 * Exercises KGnRelac as its COM clients call it, against ServidorKGnRelac hosted in the same
 * process. xUnit builds a new instance for each test, so the constructor opens a host on a fresh
 * loopback port and points the client at it, and Dispose releases the client and aborts the host.
 * Server-side providers and parameters live in static dictionaries that outlive every host, so
 * tests that store them add the address to the provider name.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KGnRelacBD;
using KGnRelacWCF;
using Xunit;

namespace KGnRelacBD.Tests
{
    /// <summary>
    /// Llama a KGnRelac como lo hace el cliente COM, contra el servidor sustituto en localhost
    /// </summary>
    public class KGnRelacTests : IDisposable
    {
        private string direccion;
        private ServiceHost host;
        private KGnRelac kgn = new KGnRelac();
        private Object oDataOut;
        private String sError;
        private Object owner = "";

        public KGnRelacTests()
        {
            // Port 0 lets the operating system pick a free port, and the listener is stopped so
            // the host can bind that port.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            direccion = "localhost:" + ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            host = ServidorKGnRelac.Abrir(direccion, "KGnRelacWCF");
            kgn.Set_Appserver(direccion, "KGnRelacWCF");
        }

        public void Dispose()
        {
            kgn.Dispose();
            host.Abort();
        }

        private void Ingresar(string usuario)
        {
            // The server rejects only an empty user, returning 1 with an error text, so an empty
            // name expects 1 and any other name expects 0.
            Assert.Equal(usuario == "" ? 1 : 0, kgn.ProgramLogin(new Object[] { usuario }, out oDataOut, out sError));
        }

        //**************************************************************************************
        [Fact]
        public void ProgramLogin_devuelve_los_datos_o_rechaza_el_usuario_vacio()
        {
            // On success the server echoes the whole input array, extra values included.
            Assert.Equal(0, kgn.ProgramLogin(new Object[] { "pepe", 7 }, out oDataOut, out sError));
            Assert.Equal(new Object[] { "pepe", 7 }, (Object[])oDataOut);
            Assert.Equal(1, kgn.ProgramLogin(new Object[] { "" }, out oDataOut, out sError));
            Assert.Equal("Usuario no informado", sError);
        }

        [Fact]
        public void EjecutarSQL_con_la_empresa_asignada_o_rechaza_la_sentencia_vacia()
        {
            Ingresar("pepe");
            Assert.Equal(1, kgn.EjecutarSQL(new Object[] { "" }, out oDataOut, out sError));
            Assert.Equal("Sentencia vacía", sError);
            kgn.AsignaEmpresa(new Object[] { "E01" });
            // The output pairs the company assigned in this session with the statement: {"E01",
            // "select 1"}.
            Assert.Equal(0, kgn.EjecutarSQL(new Object[] { "select 1" }, out oDataOut, out sError));
            Assert.Equal(new Object[] { "E01", "select 1" }, (Object[])oDataOut);
        }

        [Fact]
        public void BuscarFechaServidor_da_el_reloj_del_servidor()
        {
            Ingresar("pepe");
            // The host runs in this process, so the server's DateTime.Now falls between the two
            // local readings.
            DateTime antes = DateTime.Now;
            Assert.InRange(kgn.BuscarFechaServidor(), antes, DateTime.Now);
        }

        [Fact]
        public void Generic_y_AS_DataRequest_pasan_DBNull_como_cadena_vacia()
        {
            Ingresar("pepe");
            // The server returns the input length, so 1 shows that DBNull.Value reached it as a
            // one-element array holding "".
            Assert.Equal(1, kgn.Generic(DBNull.Value, out oDataOut));
            Assert.Equal(new Object[] { "" }, (Object[])oDataOut);
            Assert.Equal("", kgn.AS_DataRequest("PrvDatos", DBNull.Value));
        }

        [Fact]
        public void Programas_ActualizarSalidas_BuscarPathProgramaArreglo_y_GenerarRMT()
        {
            Ingresar("pepe");
            kgn.ActualizarSalidas("NMINGRES");
            kgn.BuscarPathProgramaArreglo(new Object[] { "NMINGRES", "NMLIQUID" }, "/p", "A", "pepe", out oDataOut);
            // Each path is program + ".exe " + params + " " + user, as in "NMLIQUID.exe /p pepe";
            // the server ignores the "A" argument.
            Assert.Equal(new Object[] { "NMINGRES.exe /p pepe", "NMLIQUID.exe /p pepe" }, (Object[])oDataOut);
            Assert.Equal(3, kgn.GenerarRMT(new Object[] { "a", "b", "c" }));
        }

        [Fact]
        public void AS_ApplyUpdates_guarda_el_paquete_que_leen_AS_GetRecords_y_AS_GetProviderNames()
        {
            Ingresar("pepe");
            string proveedor = "PrvNomina" + direccion;
            byte[] paquete = { 1, 2, 3 };
            int errores, registros;
            // The server returns null, and the test expects DBNull.Value from the client.
            Assert.Equal(DBNull.Value, kgn.AS_ApplyUpdates(proveedor, paquete, -1, out errores, ref owner));
            Assert.Equal(0, errores);
            Object param = DBNull.Value;
            Assert.Equal(paquete, kgn.AS_GetRecords(proveedor, -1, out registros, 0, null, ref param, ref owner));
            Assert.Equal(1, registros);
            param = new Object[] { "cod=1" };
            kgn.AS_GetRecords(proveedor, -1, out registros, 0, "", ref param, ref owner);
            Assert.Equal("", param);
            Assert.Contains(proveedor, (string)kgn.AS_GetProviderNames());
        }

        [Fact]
        public void AS_Execute_AS_GetParams_y_AS_RowRequest()
        {
            Ingresar("pepe");
            Object param = "cod=1";
            kgn.AS_Execute("PrvParams" + direccion, "update", ref param, ref owner);
            Assert.Equal("cod=1", kgn.AS_GetParams("PrvParams" + direccion, ref owner));
            // AS_RowRequest stores nothing and only echoes the row, so this provider needs no
            // address suffix.
            Assert.Equal("fila", kgn.AS_RowRequest("PrvParams", "fila", 1, ref owner));
        }

        [Fact]
        public void Un_error_del_servidor_llega_como_COMException_con_su_texto()
        {
            Ingresar("pepe");
            int registros;
            Object param = "";
            // PrvVacio is never stored, so the server throws a FaultException, which the client
            // surfaces as a COMException carrying its text.
            COMException ex = Assert.Throws<COMException>(() => kgn.AS_GetRecords("PrvVacio", -1, out registros, 0, "", ref param, ref owner));
            Assert.Contains("El proveedor PrvVacio no tiene registros", ex.Message);
        }

        // Cierra el servidor y lo abre de nuevo en la misma dirección
        private void Reiniciar()
        {
            // Closing drops every session, and the reopened host serves new per-session instances
            // on the same address, so the client's existing connection to the old host is gone.
            host.Close();
            host = ServidorKGnRelac.Abrir(direccion, "KGnRelacWCF");
        }

        [Fact]
        public void Tras_caer_la_conexion_se_ingresa_de_nuevo_o_se_avisa_la_inactividad()
        {
            Ingresar("pepe");
            Reiniciar();
            Assert.Equal(0, kgn.EjecutarSQL(new Object[] { "select 1" }, out oDataOut, out sError));
            // The call succeeds after one restart, and the company is null because the new session
            // has had no AsignaEmpresa.
            Assert.Equal(new Object[] { null, "select 1" }, (Object[])oDataOut);
            Reiniciar();
            // After a second restart the same client gets a COMException with the inactivity text
            // instead of succeeding.
            Assert.Contains("El tiempo de inactividad ha sido superado", Assert.Throws<COMException>(() => kgn.BuscarFechaServidor()).Message);
            // Con el primer ingreso rechazado, el nuevo ingreso también lo es
            kgn.Set_Appserver(direccion, "KGnRelacWCF");
            Ingresar("");
            Reiniciar();
            Assert.Equal("Usuario no informado", Assert.Throws<COMException>(() => kgn.EjecutarSQL(new Object[] { "select 1" }, out oDataOut, out sError)).Message);
        }

        [Fact]
        public void Tras_Dispose_una_llamada_da_COMException()
        {
            Ingresar("pepe");
            kgn.Dispose();
            Assert.Throws<COMException>(() => kgn.BuscarFechaServidor());
        }
    }
}
