using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Reflector_Engine
{
    /// <summary>
    /// Shared resources and flags that the game and the engine read and set.
    /// </summary>
    public static class Sys
    {
        #region Resources
        public static Dictionary<string, Texture2D> Game;
        public static Dictionary<string, SpriteFont> Fonts;
        #endregion

        #region Flags
        // Seconds of the current frame
        public static float Timer;
        public static bool Exit, ForcePause, GameSaveRequested, GameLoadRequested;
        public static byte HighestLevel = 1;
        // Border width of DrawBox
        public static int Thick = 2;
        #endregion

        public static void LoadContent(ContentManager Content)
        {
            Game = Content.LoadContent<Texture2D>("Textures/Game");
            Fonts = Content.LoadContent<SpriteFont>("Fonts");
            Audio.LoadContent(Content);
            Camera.Initialize();
            Map.Initialize(Content);

            // Progress is loaded at start, then the first map is shown.
            GameLoadRequested = true;
            Level.Load(Map.Maps[0]);
        }
    }
}
