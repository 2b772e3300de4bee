// Does a COM client's part: drives KSlConvo against the application server given by host and port.
// Usage: Example.exe HOST PORT USER
using System;
using System.Text;
using KSlConvoBD;
using Midas;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// Main takes the host from args[0] and the port from args[1], so running it with fewer
        /// than two arguments throws IndexOutOfRangeException before any call is made.
        /// </summary>
        public static void Main(string[] args)
        {
            var convo = new KSlConvo();
            convo.Set_Appserver(args[0], args[1]);
            object dataOut;
            string error;
            // When no third argument is given, an empty user name is sent to ProgramLogin.
            int login = convo.ProgramLogin(new object[] { args.Length > 2 ? args[2] : "" }, out dataOut, out error);
            Console.WriteLine("ProgramLogin: " + login + " " + Join(dataOut) + " " + error);
            // Any nonzero login result disposes the client and ends the process with exit code 1,
            // so none of the later calls run without a session.
            if (login != 0)
            {
                convo.Dispose();
                Environment.Exit(1);
            }

            convo.AsignaEmpresa(new object[] { "EMPRESA1" });
            int sql = convo.EjecutarSQL(new object[] { "SELECT * FROM EMPLEADOS" }, out dataOut, out error);
            Console.WriteLine("EjecutarSQL: " + sql + " " + Join(dataOut) + " " + error);

            // The data-provider calls go through the Midas.IAppServer interface that KSlConvo also
            // implements.
            IAppServer appServer = convo;
            int errorCount, recsOut;
            // Both values are passed by ref, so they must be assigned first.
            object ownerData = "", parameters = DBNull.Value;
            appServer.AS_ApplyUpdates("dspEmpleados", Encoding.UTF8.GetBytes("paquete de datos"), 0, out errorCount, ref ownerData);
            // The cast expects the reply to be the byte array applied under the same provider name
            // just above.
            var records = (byte[])appServer.AS_GetRecords("dspEmpleados", -1, out recsOut, 0, null, ref parameters, ref ownerData);
            Console.WriteLine("AS_GetRecords: " + recsOut + " " + Encoding.UTF8.GetString(records));

            Console.WriteLine("BuscarFechaServidor: " + convo.BuscarFechaServidor());
            convo.Dispose();
        }

        private static string Join(object values)
        {
            // An object[] is joined with ", ", and any other value goes through Convert.ToString,
            // which gives "" for null.
            return values is object[] ? string.Join(", ", (object[])values) : Convert.ToString(values);
        }
    }
}
