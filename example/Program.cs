using System;

namespace Host
{
    /// <summary>
    /// dotnet run --project example [dataFolder]: starts the game, then answers one typed command a line until quit.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            Launcher.Start(args.Length > 0 ? args[0] : "Assets");
            Console.WriteLine("ready: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line == "quit")
                    break;
                if (line.Length > 0)
                    Console.WriteLine(Commands.Run(line));
            }
        }
    }
}
