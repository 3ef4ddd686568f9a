// Plays the COM caller: Example.exe host port user password
namespace KBpGrpreBD.Example
{
    using System;
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// Prints object arrays one element per line and byte arrays as UTF-8 text. Anything else is
    /// printed through string concatenation, so a null value prints as an empty value after the
    /// name.
    /// </summary>
    static class Example
    {
        static void Print(string name, object value)
        {
            if (value is object[] items)
                for (int i = 0; i < items.Length; i++) Console.WriteLine(name + "[" + i + "]: " + items[i]);
            else if (value is byte[] bytes)
                Console.WriteLine(name + ": " + Encoding.UTF8.GetString(bytes));
            else
                Console.WriteLine(name + ": " + value);
        }

        /// <summary>
        /// Catches only COMException, so one failing call is reported and the later calls still
        /// run. Any other exception type ends the program.
        /// </summary>
        static void Try(string name, Action call)
        {
            try { call(); }
            catch (COMException e) { Console.WriteLine(name + " failed: " + e.Message); }
        }

        static void Main(string[] args)
        {
            var kb = new KBpGrpre();
            // args[0] is the host and args[1] the port. With fewer than four arguments, indexing
            // throws before anything is sent.
            kb.Set_Appserver(args[0], args[1]);
            int login = kb.ProgramLogin(new object[] { args[2], args[3] }, out object loginOut, out string error);
            Print("ProgramLogin", login + " " + error);
            Print("ProgramLogin pDataOUT", loginOut);
            // A nonzero result means the login was refused, so the client is disposed and no other
            // call is made.
            if (login != 0)
            {
                kb.Dispose();
                return;
            }
            Try("BuscarFechaServidor", () => Print("BuscarFechaServidor", kb.BuscarFechaServidor()));
            Try("Generic", () =>
            {
                Print("Generic", kb.Generic(new object[] { "CONSULTA", 7 }, out object outData));
                Print("Generic pDataOUT", outData);
            });
            Try("EjecutarSQL", () =>
            {
                Print("EjecutarSQL", kb.EjecutarSQL(new object[] { "SELECT 1" }, out object outData, out string sqlError));
                Print("EjecutarSQL pDataOUT", outData);
            });
            Try("AS_GetRecords", () =>
            {
                // Both values are passed by ref and may be changed by the call. Their new values
                // are not printed.
                object parameters = DBNull.Value, owner = "";
                Print("AS_GetRecords", kb.AS_GetRecords("dspEmpleados", -1, out int recs, 0, "SELECT * FROM EMPLEADOS", ref parameters, ref owner));
                Print("AS_GetRecords RecsOut", recs);
            });
            // Reached only if no exception other than COMException escaped earlier.
            kb.Dispose();
        }
    }
}
