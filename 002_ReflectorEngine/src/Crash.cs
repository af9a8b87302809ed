using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Reflector_Engine
{
    /// <summary>
    /// A plain screen that shows an exception that escaped the game, until Escape or Back closes it.
    /// </summary>
    public class Crash : Game
    {
        private GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;
        private SpriteFont font;
        private Exception exception;

        public Crash(Exception exception)
        {
            this.exception = exception;
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            Content.RootDirectory = "Content";
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            font = Content.Load<SpriteFont>("Fonts/Font");
        }

        protected override void Update(GameTime gameTime)
        {
            if (Keyboard.GetState().IsKeyDown(Keys.Escape) || GamePad.GetState(PlayerIndex.One).IsButtonDown(Buttons.Back)) Exit();
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            // The type, message and stack of the exception
            GraphicsDevice.Clear(new Color(8, 8, 8));
            spriteBatch.Begin();
            spriteBatch.DrawString(font, exception.ToString(), new Vector2(32, 32), Color.White);
            spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
