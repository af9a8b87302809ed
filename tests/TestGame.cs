using System;
using System.Reflection;
using Microsoft.Xna.Framework.Audio;

namespace Reflector.Tests
{
    static class TestGame
    {
        /// <summary>
        /// A new Game1 that has run its first frame. MonoGame shuts its sound system down with
        /// every disposed game and, in the same process, does not start it again: the flag that
        /// says it runs is cleared first.
        /// </summary>
        public static Game1 Start()
        {
            FieldInfo state = typeof(SoundEffect).GetField("_systemState", BindingFlags.NonPublic | BindingFlags.Static);
            state.SetValue(null, Enum.ToObject(state.FieldType, 0));
            Game1 game = new Game1();
            game.RunOneFrame();
            return game;
        }
    }
}
