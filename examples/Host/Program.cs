/*
 * Connects to the application server whose host and port are given as the first two arguments,
 * then logs in with the user and password given as the third and fourth. If the login succeeds, it
 * prints the user data returned by the server, the server's date, and the result of one Generic
 * call sent with a single string. If the login result is nonzero, it prints the error and ends.
 * The finally block disposes the KSlPruma object on every path, including early return and
 * exceptions.
 */
using System;

namespace Host
{
    /// <summary>
    /// Does the desktop host's part: sets the application server, logs in, and makes two calls.
    /// Arguments: host port user password.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var pruma = new KSlPrumaBD.KSlPruma();
            try
            {
                pruma.Set_Appserver(args[0], args[1]);
                object dataOut;
                string error;
                // A login result of 0 means success. Any other value ends the program, and the
                // server's message is printed from error.
                int result = pruma.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error);
                if (result != 0)
                {
                    Console.WriteLine("Login failed (" + result + "): " + error);
                    return;
                }
                Console.WriteLine("Logged in as " + string.Join(", ", (object[])dataOut));
                Console.WriteLine("Server date: " + pruma.BuscarFechaServidor());
                object genericOut;
                result = pruma.Generic(new object[] { "hola" }, out genericOut);
                Console.WriteLine("Generic: " + result + " [" + string.Join(", ", (object[])genericOut) + "]");
            }
            finally
            {
                pruma.Dispose();
            }
        }
    }
}
