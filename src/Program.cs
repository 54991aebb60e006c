/*
 * Hosts the OWIN app configured by StartUp on localhost port 8123 until a key is pressed;
 * disposing the handle stops the server.
 */
using Microsoft.Owin.Hosting;
using System;

namespace DemosAPI
{
    class Program
    {
        static void Main(string[] args)
        {
            using (WebApp.Start<StartUp>("http://localhost:8123"))
            {
                Console.WriteLine("Server started successfully...");
                Console.ReadKey();
                Console.WriteLine("Server stopped!");
            }
        }
    }
}
