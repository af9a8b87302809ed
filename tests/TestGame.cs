using System;
using System.Reflection;
using Microsoft.Xna.Framework.Audio;

namespace Reflector.Tests
{
    static class TestGame
    {
        /// <summary>
        /// MonoGame shuts its sound system down with every disposed game and, in the same process,
        /// does not start it again: the flag that says it runs is cleared before a new game.
        /// </summary>
        public static void ResetSound()
        {
            FieldInfo state = typeof(SoundEffect).GetField("_systemState", BindingFlags.NonPublic | BindingFlags.Static);
            state.SetValue(null, Enum.ToObject(state.FieldType, 0));
        }

        /// <summary>
        /// A new Game1 that has run its first frame.
        /// </summary>
        public static Game1 Start()
        {
            ResetSound();
            Game1 game = new Game1();
            game.RunOneFrame();
            return game;
        }
    }
}
