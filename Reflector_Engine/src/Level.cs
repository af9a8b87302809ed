using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Reflector_Engine
{
    /// <summary>
    /// The puzzle on the current map: the cursor, the placed reflectors, the barriers and the
    /// balls. Every ball home loads the next map; any ball lost starts the map again.
    /// </summary>
    public static class Level
    {
        #region Fields
        public static int ReflectorLimit, TeleporterLimit;
        public static string NextLevel;
        public static Point SelectedTile;

        public static List<Reflector> Reflectors = new List<Reflector>();
        public static List<Barrier> Barriers = new List<Barrier>();
        public static List<Ball> Balls = new List<Ball>();

        // The map file of this level, to start it again
        private static string current;
        private static bool launched, lost;
        private static Random random = new Random();
        #endregion

        public static void Load(string name)
        {
            Map.MapTransition(name);
            current = name; launched = lost = false;
            Reflectors.Clear(); Barriers.Clear(); Balls.Clear();

            // Objects come from the cells' code values, such as "Ball Red Right" or "Barrier Blue
            // Vertical". Goals stay in the map, where the balls read them.
            for (int x = 0; x < Map.MapWidth; x++)
                for (int y = 0; y < Map.MapHeight; y++)
                {
                    string[] code = Map.CellCodeValue(x, y).Split(' ');
                    if (code[0] == "Ball")
                        Balls.Add(new Ball(new Point(x, y), (GameColor)Enum.Parse(typeof(GameColor), code[1]), Direction(code[2])));
                    else if (code[0] == "Barrier")
                        Barriers.Add(new Barrier(new Point(x, y), (GameColor)Enum.Parse(typeof(GameColor), code[1]), code.Length > 2 && code[2] == "Vertical"));
                }

            SelectedTile = new Point(Map.MapWidth / 2, Map.MapHeight / 2);
            Camera.LookAt(new Vector2(Map.PixelWidth / 2, Map.PixelHeight / 2));
        }

        private static Point Direction(string name)
        {
            switch (name)
            {
                case "Up": return new Point(0, -1);
                case "Down": return new Point(0, 1);
                case "Left": return new Point(-1, 0);
                default: return new Point(1, 0);
            }
        }

        #region Player Actions
        public static void MoveSelection(int x, int y)
        {
            SelectedTile = new Point(MathHelper.Clamp(SelectedTile.X + x, 0, Map.MapWidth - 1), MathHelper.Clamp(SelectedTile.Y + y, 0, Map.MapHeight - 1));
        }

        /// <summary>
        /// Only on a passable cell without a reflector, and up to the map's reflector limit.
        /// </summary>
        public static void PlaceReflector()
        {
            if (Map.CellIsPassable(SelectedTile) && !Reflectors.Exists(Reflector => Reflector.Tile == SelectedTile) && Reflectors.Count < ReflectorLimit)
                Reflectors.Add(new Reflector(SelectedTile));
        }

        public static void TurnReflector(bool right)
        {
            Reflector reflector = Reflectors.Find(Reflector => Reflector.Tile == SelectedTile);
            if (reflector == null) return;
            if (right) reflector.TurnRight(); else reflector.TurnLeft();
        }

        /// <summary>
        /// Launches the balls, or once they are launched starts the map again.
        /// </summary>
        public static void Launch()
        {
            if (!launched) launched = true; else Load(current);
        }
        #endregion

        public static void Update(GameTime gameTime)
        {
            Map.Update(gameTime);

            if (Input.Pressed(Keys.Left, Buttons.DPadLeft)) MoveSelection(-1, 0);
            if (Input.Pressed(Keys.Right, Buttons.DPadRight)) MoveSelection(1, 0);
            if (Input.Pressed(Keys.Up, Buttons.DPadUp)) MoveSelection(0, -1);
            if (Input.Pressed(Keys.Down, Buttons.DPadDown)) MoveSelection(0, 1);
            if (Input.Pressed(Keys.Space, Buttons.A)) PlaceReflector();
            if (Input.Pressed(Keys.Z, Buttons.LeftShoulder)) TurnReflector(false);
            if (Input.Pressed(Keys.X, Buttons.RightShoulder)) TurnReflector(true);
            if (Input.Pressed(Keys.Enter, Buttons.Start)) Launch();

            Reflectors.ForEach(Reflector => Reflector.Update(gameTime));
            if (!launched) return;

            Balls.ForEach(Ball => Ball.Update(gameTime));
            Barriers.ForEach(Barrier => Barrier.Update(gameTime, Balls));
            if (Balls.Exists(Ball => Ball.Removeable && !Ball.Home)) lost = true;
            Balls.RemoveAll(Ball => Ball.Removeable);
            if (Balls.Count > 0) return;

            // Every ball is gone: all home moves on and asks for a save, otherwise start again.
            if (!lost)
            {
                byte next = byte.Parse(NextLevel);
                if (next > Sys.HighestLevel) Sys.HighestLevel = next;
                Sys.GameSaveRequested = true;
                Load(NextLevel);
            }
            else Load(current);
        }

        public static void Draw(SpriteBatch spriteBatch)
        {
            Map.Draw(spriteBatch);
            Reflectors.ForEach(Reflector => Reflector.Draw(spriteBatch));
            Barriers.ForEach(Barrier => Barrier.Draw(spriteBatch, random));
            Balls.ForEach(Ball => Ball.Draw(spriteBatch));
            spriteBatch.DrawText(Map.CurrentMap + "    Reflectors " + Reflectors.Count + " / " + ReflectorLimit, new Vector2(32, 32), Color.White);
        }
    }
}
