/*
 * A barrier holds one grid tile and a colour. Each update it checks for a ball on its tile, and if
 * that ball's colour differs it flags the ball for removal and plays the barrier sound. A ball of
 * the same colour is left alone. Drawing picks a random frame column and a colour row, and draws
 * either flat or turned a quarter turn for a vertical barrier.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Reflector_Engine
{
    public class Barrier : GameObject
    {
        private bool     vertical;
        private GameColor color;

        public Barrier(Point tile, GameColor color, bool vertical)
        {
            this.tile  = tile;
            this.color = color;
            this.vertical = vertical;
        }

        /// <summary>
        /// The Any check means Extensions.Find is only called when some ball shares the tile. Only
        /// the one ball it returns is tested on each update.
        /// </summary>
        public void Update(GameTime gameTime, List<Ball> balls)
        {
            if (balls.Any(Ball => Ball.Tile.Equals(tile)))
            {
                Ball ball = Extensions.Find(balls, Ball => Ball.Tile.Equals(tile));

                // The ball is flagged rather than taken out of the list here, which leaves removal
                // to whatever reads Removeable.
                if (ball.GameColor != color)
                {
                    ball.Removeable = true;

                    Audio.PlayBarrier();
                }
            }
        }

        /// <summary>
        /// random.Next(0, 4) gives 0 to 3, so the frame X is 0, 16, 32 or 48, which makes the
        /// barrier flicker each frame. Both branches draw at layer depth 0.95.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Random random)
        {
            // Pick a random animation frame; the row depends on the barrier's colour
            Rectangle frameRectangle = new Rectangle(16 * random.Next(0, 4), 0, 16, 16);

            // Each colour row sits 16 pixels below the one before, so Red gives Y = 16 and Orange
            // gives Y = 80. A colour with no case keeps Y = 0, the Blue row.
            switch (color)
            {
                case GameColor.Blue:
                    frameRectangle.Y = 0;
                    break;
                case GameColor.Red:
                    frameRectangle.Y = 16;
                    break;
                case GameColor.Green:
                    frameRectangle.Y = 32;
                    break;
                case GameColor.Purple:
                    frameRectangle.Y = 48;
                    break;
                case GameColor.Yellow:
                    frameRectangle.Y = 64;
                    break;
                case GameColor.Orange:
                    frameRectangle.Y = 80;
                    break;
            }
            // Draw the animation frame at our given position (in world coordinates)
            if (!vertical)
                spriteBatch.Draw(Sys.Game["Barrier"], Camera.WorldToScreen(new Rectangle(tile.X * Map.TileWidth, tile.Y * Map.TileHeight, Map.TileWidth, Map.TileHeight)), frameRectangle, Color.White, 0.95f);
            else
                spriteBatch.Draw(Sys.Game["Barrier"], Camera.WorldToScreen(new Rectangle(tile.X * Map.TileWidth + 16, (tile.Y+1) * Map.TileHeight, Map.TileWidth, Map.TileHeight)), frameRectangle, Color.White, MathHelper.PiOver2, new Vector2(16, 8), SpriteEffects.None, 0.95f);
        }
    }
}
