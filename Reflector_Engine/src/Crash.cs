using System;
using System.Collections.Generic;
using System.Reflection;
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
        private string text;

        public Crash(Exception exception)
        {
            this.exception = exception;

            // MonoGame deletes a disposed game's GL context only in the next game's loop, after
            // that game has closed its display, which crashes Mesa: the crashed game's are dropped.
            ((List<IntPtr>)typeof(GraphicsDevice).GetField("_disposeContexts", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            Content.RootDirectory = "Content";
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            font = Content.Load<SpriteFont>("Fonts/Font");

            // The type, message and stack of the exception, broken into lines that fit the window
            text = "";
            float width = 0;
            foreach (char c in exception.ToString())
            {
                float charWidth = c == '\n' ? 0 : font.MeasureString(c.ToString()).X;
                if (c == '\n') width = 0;
                else if (width + charWidth > GraphicsDevice.Viewport.Width - 64) { text += '\n'; width = 0; }
                text += c;
                width += charWidth;
            }
        }

        protected override void Update(GameTime gameTime)
        {
            if (Keyboard.GetState().IsKeyDown(Keys.Escape) || GamePad.GetState(PlayerIndex.One).IsButtonDown(Buttons.Back)) Exit();
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(new Color(8, 8, 8));
            spriteBatch.Begin();
            spriteBatch.DrawString(font, text, new Vector2(32, 32), Color.White);
            spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
