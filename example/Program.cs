/*
 * Command-line client that connects to the application server whose host and port are the first
 * two arguments and logs in with the user and password from the other two. It then writes two rows
 * to the "clientes" provider, reads them back and prints the server's date. Each outcome goes to
 * the console, and the client is disposed both after a refused login and at the end.
 */
using System;
using System.Text;
using KNmCaumtBD;

namespace Example
{
    /// <summary>
    /// Does what the Delphi client does through COM: Example.exe HOST PORT USER PASSWORD.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            KNmCaumt cliente = new KNmCaumt();
            cliente.Set_Appserver(args[0], args[1]);
            object datos;
            string error;
            int resultado = cliente.ProgramLogin(new object[] { args[2], args[3] }, out datos, out error);
            Console.WriteLine("ProgramLogin: " + resultado);
            // A result of 1 means the login was refused; the reason comes back in error and
            // nothing else is attempted.
            if (resultado == 1)
            {
                Console.WriteLine("Motivo: " + error);
                cliente.Dispose();
                return;
            }
            int errores;
            int registros;
            object owner = "";
            object parametros = DBNull.Value;
            cliente.AS_ApplyUpdates("clientes", Encoding.UTF8.GetBytes("1;Ana\n2;Luis"), -1, out errores, ref owner);
            Console.WriteLine("AS_ApplyUpdates: errores " + errores);
            object paquete = cliente.AS_GetRecords("clientes", -1, out registros, 0, "", ref parametros, ref owner);
            Console.WriteLine("AS_GetRecords: " + registros + " filas");
            Console.WriteLine(Encoding.UTF8.GetString((byte[])paquete));
            Console.WriteLine("BuscarFechaServidor: " + cliente.BuscarFechaServidor());
            cliente.Dispose();
        }
    }
}
