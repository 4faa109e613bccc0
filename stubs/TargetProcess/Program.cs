// Entry point of the Target Process stand-in:
// mono TargetProcess.exe <port> <data.json> <login> <password>
using System;
using System.Threading;

namespace TargetProcess
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 4)
            {
                Console.Error.WriteLine("Usage: TargetProcess.exe <port> <data.json> <login> <password>");
                return 1;
            }

            using (var server = new TargetProcessServer(int.Parse(args[0]), args[1], args[2], args[3]))
            {
                server.Start();
                Console.WriteLine("Target Process stand-in listens on " + server.Url + " (Enter stops it)");

                // Without a console (input at its end) it runs until it is killed.
                if (Console.ReadLine() == null)
                {
                    Thread.Sleep(Timeout.Infinite);
                }
            }
            return 0;
        }
    }
}
