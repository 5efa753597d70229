// The start: does Unity's part for the game. It builds the scene, runs the stand-in's frame loop and
// reads commands, one a line, from standard input or from the file given as argument.
using System;
using System.IO;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var driver = new Driver(Scene.Build());
            TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
            string line;
            while ((line = input.ReadLine()) != null)
            {
                if (!driver.Execute(line))
                {
                    break;
                }
            }
            return 0;
        }
    }
}
