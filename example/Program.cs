/*
 * Runs a command-line client through KGnRelac. It points the client at the server from args[0] and
 * args[1], logs in, assigns the company, prints the server date, then prints the result of one SQL
 * statement. It returns 1 on a refused login or a COMException and 0 otherwise, and the finally
 * block disposes the client on every path.
 */
using System;
using System.Runtime.InteropServices;
using KGnRelacBD;

namespace Example
{
    /// <summary>
    /// Hace la parte del cliente COM: Example host:puerto servicio usuario empresa "sentencia"
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            KGnRelac kgn = new KGnRelac();
            try
            {
                kgn.Set_Appserver(args[0], args[1]);
                Object oDataOut;
                String sError;
                int retorno = kgn.ProgramLogin(new Object[] { args[2] }, out oDataOut, out sError);
                Console.WriteLine("Ingreso: " + retorno + " " + sError);
                if (retorno != 0)
                    return (1);
                kgn.AsignaEmpresa(new Object[] { args[3] });
                Console.WriteLine("Fecha del servidor: " + kgn.BuscarFechaServidor());
                retorno = kgn.EjecutarSQL(new Object[] { args[4] }, out oDataOut, out sError);
                // The output is cast to Object[], and when it is null an empty array is joined
                // instead, so the braces print empty.
                Console.WriteLine("EjecutarSQL: " + retorno + " " + sError + " {" + String.Join(", ", (Object[])oDataOut ?? new Object[0]) + "}");
                return (0);
            }
            catch (COMException ex)
            {
                Console.WriteLine("Error: " + ex.Message);
                return (1);
            }
            finally
            {
                kgn.Dispose();
            }
        }
    }
}
