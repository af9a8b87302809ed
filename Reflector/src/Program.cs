/*
 * Runs Game1 and, if it throws, runs a Crash built from the caught exception in its place,
 * disposing each when it finishes.
 */
using System;
using Reflector_Engine;

namespace Reflector
{
    static class Program
    {
        static void Main(string[] args)
        {
            try
            {
                using (Game1 game = new Game1())
                {
                    game.Run();
                }
            }
            catch (Exception exception)
            {
                using (Crash crash = new Crash(exception))
                {
                    crash.Run();
                }
            }
        }
    }
}
