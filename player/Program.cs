using System;
using System.Linq;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1 || !Scenes.Names.Contains(args[0]))
            {
                Console.Error.WriteLine("usage: dotnet run --project Game.csproj -- SCENE");
                Console.Error.WriteLine("scenes: " + string.Join(", ", Scenes.Names));
                return 2;
            }
            var runner = new Runner(args[0]);
            Console.WriteLine("scene " + args[0] + "; " + Runner.Help);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                runner.Run(line);
            }
            return 0;
        }
    }
}
