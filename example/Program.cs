/*
 * Drives a KSoTicon client against the application server named by the first two arguments. It
 * logs in as the user in the third argument, and if the login result is not zero it disposes the
 * client and stops. Otherwise it sets a company and calls each kind of operation once, printing
 * what comes back. The records read by AS_GetRecords are the ones AS_ApplyUpdates wrote just
 * before under the same provider name.
 */
using System;
using KSoTiconBD;

namespace Example
{
    /// <summary>
    /// Plays the COM client: the host, port and user come from the arguments.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            KSoTicon ticon = new KSoTicon();
            ticon.Set_Appserver(args[0], args[1]);

            object dataOut;
            string txtError;
            int retorno = ticon.ProgramLogin(new object[] { args[2] }, out dataOut, out txtError);
            Console.WriteLine("ProgramLogin: " + retorno + " " + txtError);
            if (retorno != 0) { ticon.Dispose(); return; }

            ticon.AsignaEmpresa(new object[] { "EMPRESA01" });
            ticon.Generic(new object[] { "consulta" }, out dataOut);
            Console.WriteLine("Generic: " + string.Join(", ", (object[])dataOut));
            Console.WriteLine("BuscarFechaServidor: " + ticon.BuscarFechaServidor());

            int errores;
            int registros;
            object ownerData = null;
            // DBNull.Value stands for "no parameters" and is passed by ref, so after the call it
            // holds whatever the client puts back.
            object parametros = DBNull.Value;
            ticon.AS_ApplyUpdates("clientes", new object[] { "C001", "C002" }, 0, out errores, ref ownerData);
            // Count -1 and a null command text are sent; the provider name must match the one
            // written above for the two values to come back.
            object datos = ticon.AS_GetRecords("clientes", -1, out registros, 0, null, ref parametros, ref ownerData);
            Console.WriteLine("AS_GetRecords: " + registros + " " + string.Join(", ", (object[])datos));
            Console.WriteLine("AS_GetProviderNames: " + string.Join(", ", (object[])ticon.AS_GetProviderNames()));

            Console.WriteLine("GenerarRMT: " + ticon.GenerarRMT(new object[] { "RMT01" }));
            // Empty parameters, user type "A" and the logged-in user ask for one path per program
            // name in the array.
            ticon.BuscarPathProgramaArreglo(new object[] { "NOMINA" }, "", "A", args[2], out dataOut);
            Console.WriteLine("BuscarPathProgramaArreglo: " + string.Join(", ", (object[])dataOut));
            ticon.ActualizarSalidas("NOMINA");
            Console.WriteLine("ActualizarSalidas: NOMINA");
            retorno = ticon.EjecutarSQL(new object[] { "SELECT * FROM clientes" }, out dataOut, out txtError);
            Console.WriteLine("EjecutarSQL: " + retorno + " " + string.Join(", ", (object[])dataOut) + " " + txtError);

            // Once disposed, the client's later calls fail, as the tests check, so this must be
            // the last call.
            ticon.Dispose();
        }
    }
}
