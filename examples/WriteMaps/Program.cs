using System;
using System.Collections.Generic;
using System.IO;
using Reflector_Engine;

namespace WriteMaps
{
    /// <summary>
    /// Writes the game's two maps with the engine's map calls, into the folder given (the game's
    /// Content/Maps): dotnet run --project examples/WriteMaps -- Reflector/Content/Maps
    /// </summary>
    static class Program
    {
        // Tiles.png: 2 floor, 3 wall, then a goal tile per GameColor
        const byte Floor = 2, Wall = 3, Goal = 4;

        static void Main(string[] args)
        {
            string folder = args.Length > 0 ? args[0] : ".";
            Map.MapCells = new List<List<MapSquare>>();

            // Solved by a reflector at (12,3) turned to DiagonalLeft
            Map.NewMap(16, 10, 1, 0, "2", "Map 1", "Default", 0);
            Walls();
            Cell(2, 3, "Ball Red Right");
            Cell(12, 7, "Goal Red");
            Save(folder, "1");

            // Solved by a reflector at (5,6) turned to DiagonalLeft; without it the blue ball meets
            // the red barrier
            Map.NewMap(16, 10, 1, 0, "1", "Map 2", "Default", 1);
            Walls();
            Cell(2, 2, "Ball Red Right");
            Cell(2, 6, "Ball Blue Right");
            Cell(7, 2, "Barrier Red");
            Cell(7, 6, "Barrier Red");
            Cell(12, 2, "Goal Red");
            Cell(5, 8, "Goal Blue");
            Save(folder, "2");
        }

        // Floor inside, impassable walls all round
        static void Walls()
        {
            for (int x = 0; x < Map.MapWidth; x++)
                for (int y = 0; y < Map.MapHeight; y++)
                {
                    bool wall = x == 0 || y == 0 || x == Map.MapWidth - 1 || y == Map.MapHeight - 1;
                    Map.SetTileAtCell(x, y, 0, wall ? Wall : Floor);
                    Map.GetMapSquareAtCell(x, y).Passable = !wall;
                }
        }

        static void Cell(int x, int y, string code)
        {
            MapSquare square = MapSquare.Zero;
            square.LayerTiles[0] = Floor;
            square.CodeValue = code;
            // A goal looks like the tile of its colour.
            if (code.StartsWith("Goal ")) square.LayerTiles[1] = (byte)(Goal + (int)Enum.Parse(typeof(GameColor), code.Substring(5)));
            Map.SetMapSquareAtCell(x, y, square);
        }

        static void Save(string folder, string name)
        {
            Map.SaveMap(new FileStream(Path.Combine(folder, name + ".MAP"), FileMode.Create));
            Console.WriteLine("Wrote " + Path.Combine(folder, name + ".MAP"));
        }
    }
}
