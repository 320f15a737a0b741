// The example host plays the engine's part: it starts the game server's stand-in unless the setting
// GAME_SERVER_URL names a server, builds the scene, then runs the commands read from standard input
// (README.md lists them), printing the screen after each.
using System;
using System.IO;

public static class Program
{
    public static void Main()
    {
        if (Environment.GetEnvironmentVariable("GAME_SERVER_URL") == null)
        {
            var server = new GameServer(Path.Combine(AppContext.BaseDirectory, "server-data.json"));
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
        }
        Console.Write(Scene.Build());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.Write(Scene.Run(line));
        }
    }
}
