// Stand-in for the lorveZa store server, started by hand: one account with a private repository.
using System;
using System.Globalization;

namespace LorveZaStore
{
    public static class Program
    {
        /// <summary>
        /// Arguments: port, user name, password. Runs until Enter is pressed.
        /// </summary>
        public static void Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.WriteLine("usage: LorveZaStore.exe <port> <user> <password>");
                return;
            }
            using (var server = new StoreServer(int.Parse(args[0], CultureInfo.InvariantCulture)))
            {
                server.AddAccount(args[1], args[2]);
                server.AddRepository(args[1], args[1]);
                server.Start();
                Console.WriteLine("lorveZa store stand-in at " + server.Url + "; press Enter to stop.");
                Console.ReadLine();
            }
        }
    }
}
