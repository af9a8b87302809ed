using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Reflector_Engine
{
    /// <summary>
    /// Runs the level each frame, unless the game is paused.
    /// </summary>
    public static class State
    {
        public static void Update(GameTime gameTime)
        {
            Sys.Timer = (float)gameTime.ElapsedGameTime.TotalSeconds;
            Input.Update();

            if (Input.Pressed(Keys.Escape, Buttons.Back)) Sys.Exit = true;

            // Nothing on the map moves while the window is not active.
            if (!Sys.ForcePause) Level.Update(gameTime);
        }

        public static void Draw(SpriteBatch spriteBatch)
        {
            Level.Draw(spriteBatch);
        }
    }
}
