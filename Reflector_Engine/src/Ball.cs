using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Reflector_Engine
{
    /// <summary>
    /// A ball moves a tile every quarter second once launched, turns on reflectors and is home on
    /// the goal of its colour.
    /// </summary>
    public class Ball : GameObject
    {
        private GameColor gameColor;
        private Point direction;
        private float timer;

        // Marked to leave the level's list; Home when that is because it reached its goal
        public bool Removeable, Home;

        public GameColor GameColor { get { return gameColor; } }

        public Ball(Point tile, GameColor gameColor, Point direction)
        {
            this.tile = tile;
            this.gameColor = gameColor;
            this.direction = direction;
        }

        public void Update(GameTime gameTime)
        {
            timer += Sys.Timer;
            if (timer < 0.25f) return;
            timer -= 0.25f;
            tile += direction;

            // Off the map or into a wall, the ball is lost.
            if (!Map.InBounds(tile) || !Map.CellIsPassable(tile)) { Removeable = true; return; }

            Reflector reflector = Level.Reflectors.Find(Reflector => Reflector.Tile == tile);
            if (reflector != null)
            {
                direction = Turn(direction, reflector.Rotation);
                reflector.Impact();
            }

            if (Map.CellCodeValue(tile) == "Goal " + gameColor) Removeable = Home = true;
        }

        /// <summary>
        /// "-" sends vertical travel back and "|" horizontal travel back; "/" turns right to up and
        /// left to down, "\" turns right to down and left to up.
        /// </summary>
        private static Point Turn(Point direction, Rotation rotation)
        {
            switch (rotation)
            {
                case Rotation.Horizontal: return direction.X == 0 ? new Point(0, -direction.Y) : direction;
                case Rotation.Vertical: return direction.Y == 0 ? new Point(-direction.X, 0) : direction;
                case Rotation.DiagonalRight: return new Point(-direction.Y, -direction.X);
                default: return new Point(direction.Y, direction.X);
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            // A column per colour, just in front of the reflectors
            spriteBatch.Draw(Sys.Game["Ball"], Map.CellScreenRectangle(tile), new Rectangle((int)gameColor * 16, 0, 16, 16), Color.White, 0.88f);
        }
    }
}
