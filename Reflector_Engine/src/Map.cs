/*
 * Holds the game's tile map as static shared state: a grid of MapSquare cells stored as columns,
 * indexed [x][y], plus the tile sheets and the list of map files. Initialize must run first,
 * because it sets the cell sizes, creates the lists, loads the textures and gathers map names.
 * NewMap, LoadMap or MapTransition then fill MapCells, and every lookup, resize, save and draw
 * reads that same grid. Methods that change the map's size call Camera.ResetWorldRectangle
 * afterwards. Draw paints a scrolling background and then the visible cells layer by layer, adding
 * grid, collision and code overlays in editor mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Content;


namespace Reflector_Engine
{
    public static class Map
    {
        /// <summary>
        /// TileWidth and TileHeight are the size of a cell in the world, while TileSourceWidth and
        /// TileSourceHeight are the size of one tile in the sheet, so with 32 and 16 each tile is
        /// drawn at twice its source size.
        /// </summary>
        public static byte TileWidth, TileHeight, TileSourceWidth, TileSourceHeight, Layers, CurrentBackground;
        private static int backgroundOffset;
        public static string CurrentMap, CurrentTheme;
        public static List<List<MapSquare>> MapCells;
        public static List<string> Maps;
        public static bool EditorMode, ViewGrid, ViewCollision, ViewCode;
        public static List<bool> ViewLayer;

        public static Texture2D TileSheet { get { return TileSets["Tiles"]; } }
        public static Dictionary<string, Texture2D> TileSets;
        /// <summary>
        /// The width is the number of columns, and the height is read from the first column, giving
        /// 0 when the map has no columns.
        /// </summary>
        public static int MapWidth { get { return MapCells.Count; } }
        public static int MapHeight { get { return MapCells.Count > 0 ? MapCells[0].Count : 0; } }

        /// <summary>
        /// For example, 20 columns of 32-pixel cells give a width of 640 pixels.
        /// </summary>
        public static int PixelWidth { get { return TileWidth * MapWidth; } }
        public static int PixelHeight { get { return TileHeight * MapHeight; } }

        public static void Initialize(ContentManager Content)
        {
            TileHeight = TileWidth = 32; TileSourceHeight = TileSourceWidth = 16; Layers = 3;
            MapCells = new List<List<MapSquare>>(); ViewLayer = new List<bool>(); Maps = new List<string>();
            ViewCollision = ViewCode = true; ViewLayer.Add(true, true, true);
            TileSets = Content.LoadContent<Texture2D>("Textures/Tiles");
            // Each path is the root directory plus "/Maps/" plus the file name, so the third
            // '/'-separated segment is the file name, and the ".MAP" extension is cut off. This
            // relies on the root directory itself containing no '/'.
            Directory.GetFiles(Content.RootDirectory + "/Maps/", "*.MAP").ForEach(path => Maps.Add(path.Split('/')[2].Substring(0, path.Split('/')[2].Length - ".MAP".Length)));
            // Outside the editor, map names are parsed as integers and sorted numerically, so "10"
            // follows "9" rather than "1". A name that is not a number makes int.Parse throw here.
            if (!EditorMode) { var numbers = new List<int>(Maps.Select(name => int.Parse(name))); numbers.Sort(); Maps.Clear(); Maps = new List<string>(numbers.Select(number => number.ToString())); }
        }

        #region Information Calculation Methods
        /// <summary>
        /// For example, a 256-pixel-wide sheet with 16-pixel tiles holds 16 tiles per row. Index 35
        /// then maps to column 35 % 16 = 3 and row 35 / 16 = 2, which is source pixel (48, 32).
        /// </summary>
        public static int TilesPerRow { get { return TileSheet.Width / TileSourceWidth; } }
        public static Rectangle TileSourceRectangle(int tileIndex) { return new Rectangle(tileIndex % TilesPerRow * TileSourceWidth, tileIndex / TilesPerRow * TileSourceHeight, TileSourceWidth, TileSourceHeight); }
        //Translations
        public static int GetCellByPixelX(int pixelX) { return pixelX / TileWidth; }
        /// <summary>
        /// The float is cast to int, which truncates toward zero, and C# integer division also
        /// truncates toward zero, so pixel -10 falls in cell 0, the same as pixel 10.
        /// </summary>
        public static int GetCellByPixelX(float pixelX) { return GetCellByPixelX((int)pixelX); }
        public static int GetCellByPixelY(int pixelY) { return pixelY / TileHeight; }
        public static int GetCellByPixelY(float pixelY) { return GetCellByPixelY((int)pixelY); }
        public static Point GetCellPointByPixel(Point location) { return new Point(GetCellByPixelX(location.X), GetCellByPixelY(location.Y)); }
        public static Point GetCellPointByPixel(Vector2 location) { return new Point(GetCellByPixelX(location.X), GetCellByPixelY(location.Y)); }
        public static Vector2 GetCellVectorByPixel(Point location) { return new Vector2(GetCellByPixelX(location.X), GetCellByPixelY(location.Y)); }
        public static Vector2 GetCellVectorByPixel(Vector2 location) { return new Vector2(GetCellByPixelX(location.X), GetCellByPixelY(location.Y)); }

        public static Rectangle CellWorldRectangle(int cellX, int cellY) { return new Rectangle(cellX * TileWidth, cellY * TileHeight, TileWidth, TileHeight); }
        public static Rectangle CellWorldRectangle(float cellX, float cellY) { return CellWorldRectangle((int)cellX, (int)cellY); }
        public static Rectangle CellWorldRectangle(Point cell) { return CellWorldRectangle(cell.X, cell.Y); }
        public static Rectangle CellWorldRectangle(Vector2 cell) { return CellWorldRectangle(cell.X, cell.Y); }

        public static Rectangle CellScreenRectangle(int cellX, int cellY) { return Camera.WorldToScreen(CellWorldRectangle(cellX, cellY)); }
        public static Rectangle CellScreenRectangle(float cellX, float cellY) { return CellScreenRectangle((int)cellX, (int)cellY); }
        public static Rectangle CellScreenRectangle(Point cell) { return CellScreenRectangle(cell.X, cell.Y); }
        public static Rectangle CellScreenRectangle(Vector2 cell) { return CellScreenRectangle(cell.X, cell.Y); }

        /// <summary>
        /// Both a missing square and an impassable one count as blocked.
        /// </summary>
        public static bool CellIsPassable(int cellX, int cellY) { return GetMapSquareAtCell(cellX, cellY) != null && GetMapSquareAtCell(cellX, cellY).Passable; }
        public static bool CellIsPassable(float cellX, float cellY) { return CellIsPassable((int)cellX, (int)cellY); }
        public static bool CellIsPassable(Point cell) { return CellIsPassable(cell.X, cell.Y); }
        public static bool CellIsPassable(Vector2 cell) { return CellIsPassable(cell.X, cell.Y); }
        public static bool CellIsPassableByPixel(Point location) { return CellIsPassable(GetCellPointByPixel(location)); }
        public static bool CellIsPassableByPixel(Vector2 location) { return CellIsPassable(GetCellPointByPixel(location)); }

        /// <summary>
        /// A cell without a square yields an empty code string instead of throwing.
        /// </summary>
        public static string CellCodeValue(int cellX, int cellY) { return GetMapSquareAtCell(cellX, cellY) == null ? "" : GetMapSquareAtCell(cellX, cellY).CodeValue; }
        public static string CellCodeValue(float cellX, float cellY) { return CellCodeValue((int)cellX, (int)cellY); }
        public static string CellCodeValue(Point cell) { return CellCodeValue(cell.X, cell.Y); }
        public static string CellCodeValue(Vector2 cell) { return CellCodeValue(cell.X, cell.Y); }

        /// <summary>
        /// Editor mode checks with CellsContain, and play mode with InBounds. In either case, a
        /// coordinate that fails the check returns MapSquare.Zero instead of indexing the lists, so
        /// reads off the map never throw.
        /// </summary>
        public static MapSquare GetMapSquareAtCell(int tileX, int tileY) { return EditorMode ? CellsContain(tileX, tileY) ? MapCells[tileX][tileY] : MapSquare.Zero : InBounds(tileX, tileY) ? MapCells[tileX][tileY] : MapSquare.Zero; }
        public static MapSquare GetMapSquareAtCell(float tileX, float tileY) { return GetMapSquareAtCell((int)tileX, (int)tileY); }
        public static MapSquare GetMapSquareAtCell(Point tile) { return GetMapSquareAtCell(tile.X, tile.Y); }
        public static MapSquare GetMapSquareAtCell(Vector2 tile) { return GetMapSquareAtCell(tile.X, tile.Y); }

        /// <summary>
        /// Writes outside the map are silently ignored.
        /// </summary>
        public static void SetMapSquareAtCell(int tileX, int tileY, MapSquare tile) { if (InBounds(tileX, tileY)) MapCells[tileX][tileY] = tile; }
        public static void SetMapSquareAtCell(float tileX, float tileY, MapSquare tile) { SetMapSquareAtCell((int)tileX, (int)tileY, tile); }
        public static void SetMapSquareAtCell(Point cell, MapSquare tile) { SetMapSquareAtCell(cell.X, cell.Y, tile); }
        public static void SetMapSquareAtCell(Vector2 cell, MapSquare tile) { SetMapSquareAtCell(cell.X, cell.Y, tile); }


        /// <summary>
        /// Unlike the getter, this indexes MapCells directly, so the coordinates and layer must be
        /// valid or the List indexer throws.
        /// </summary>
        public static void SetTileAtCell(int tileX, int tileY, int layer, byte index) { MapCells[tileX][tileY].LayerTiles[layer] = index; }
        public static void SetTileAtCell(float tileX, float tileY, int layer, byte index) { SetTileAtCell((int)tileX, (int)tileY, layer, index); }
        public static void SetTileAtCell(Point tile, int layer, byte index) { SetTileAtCell(tile.X, tile.Y, layer, index); }
        public static void SetTileAtCell(Vector2 tile, int layer, byte index) { SetTileAtCell(tile.X, tile.Y, layer, index); }

        /// <summary>
        /// Off-map cells read through MapSquare.Zero, so the result there is whatever that square
        /// holds for the layer.
        /// </summary>
        public static byte GetTileIndexAtCell(int tileX, int tileY, int layer) { return GetMapSquareAtCell(tileX, tileY).LayerTiles[layer]; }
        public static byte GetTileIndexAtCell(float tileX, float tileY, int layer) { return GetTileIndexAtCell((int)tileX, (int)tileY, layer); }
        public static byte GetTileIndexAtCell(Point tile, int layer) { return GetTileIndexAtCell(tile.X, tile.Y, layer); }
        public static byte GetTileIndexAtCell(Vector2 tile, int layer) { return GetTileIndexAtCell(tile.X, tile.Y, layer); }



        //--------------------------
        //pixel based lookups
        //--------------------------
        public static MapSquare GetMapSquareAtPixel(int pixelX, int pixelY) { return GetMapSquareAtCell(GetCellByPixelX(pixelX), GetCellByPixelY(pixelY)); }
        public static MapSquare GetMapSquareAtPixel(float pixelX, float pixelY) { return GetMapSquareAtPixel((int)pixelX, (int)pixelY); }
        public static MapSquare GetMapSquareAtPixel(Point location) { return GetMapSquareAtPixel(location.X, location.Y); }
        public static MapSquare GetMapSquareAtPixel(Vector2 location) { return GetMapSquareAtPixel(location.X, location.Y); }
        #endregion

        #region Maps
        #region Maps Data
        public static void SaveMap(FileStream fileStream)
        {
            BinaryWriter BW = new BinaryWriter(fileStream);
            // The header is written in this order: background byte, map name, theme, width,
            // height, next level, reflector limit and teleporter limit. LoadMap must read the
            // fields in exactly the same order.
            BW.Write(CurrentBackground); BW.Write(CurrentMap); BW.Write(CurrentTheme); BW.Write(MapWidth); BW.Write(MapHeight);
            BW.Write(Level.NextLevel); BW.Write(Level.ReflectorLimit); BW.Write(Level.TeleporterLimit);
            // Cells are written column by column, x outer and y inner. Each cell gets its code
            // string, one byte per layer and its passable flag.
            for (int x = 0; x < MapWidth; x++)
                for (int y = 0; y < MapHeight; y++)
                {
                    BW.Write(MapCells[x][y].CodeValue);
                    for (int i = 0; i < MapCells[x][y].LayerTiles.Count; i++) BW.Write(MapCells[x][y].LayerTiles[i]);
                    BW.Write(MapCells[x][y].Passable);
                }
            // Closing the BinaryWriter also closes the underlying FileStream.
            BW.Close();
        }
        public static void LoadMap(FileStream fileStream)
        {
            try
            {
                BinaryReader BR = new BinaryReader(fileStream);
                CurrentBackground = BR.ReadByte();
                CurrentMap = BR.ReadString(); CurrentTheme = BR.ReadString();
                int width = BR.ReadInt32(); int height = BR.ReadInt32();
                Level.NextLevel = BR.ReadString(); Level.ReflectorLimit = BR.ReadInt32(); Level.TeleporterLimit = BR.ReadInt32();
                // The grid is rebuilt at the stored size with fresh squares before any cell data
                // is read. The number of layer bytes read per cell is then taken from each
                // square's LayerTiles count, which must match the count that was saved.
                MapCells.Clear(); for (int x = 0; x < width; x++) { MapCells.Add(new List<MapSquare>()); for (int y = 0; y < height; y++) MapCells[x].Add(MapSquare.Zero); }
                for (int x = 0; x < width; x++)
                    for (int y = 0; y < height; y++)
                    {
                        MapSquare Cell = MapCells[x][y];
                        Cell.CodeValue = BR.ReadString();
                        for (int i = 0; i < Cell.LayerTiles.Count; i++) Cell.LayerTiles[i] = BR.ReadByte();
                        Cell.Passable = BR.ReadBoolean();
                    }
                // Any read failure, such as a truncated file, jumps to the catch. That closes the
                // file, empties the map and skips the camera reset.
                BR.Close();
                Camera.ResetWorldRectangle();
            }
            catch { fileStream.Close(); ClearMap(); }
        }

        /// <summary>
        /// The stream is opened through TitleContainer from the Content\Maps folder and cast to
        /// FileStream, because LoadMap takes that type.
        /// </summary>
        public static void MapTransition(string mapName) { LoadMap((FileStream)TitleContainer.OpenStream("Content\\Maps\\" + mapName + ".MAP")); }
        public static void ClearMap() { MapCells.Clear(); }
        /// <summary>
        /// The layer is clamped first, so with 3 layers a request for layer 5 clears layer 2 and -1
        /// clears layer 0. Clearing sets every index to 0, which Draw treats as blank.
        /// </summary>
        public static void RemoveLayer(int layer) { layer = MathHelper.Clamp(layer, 0, Layers - 1); MapCells.ForEach(Cells => Cells.ForEach(Cell => Cell.LayerTiles[layer] = 0)); }
        
        // Shift every tile index at or above start by change. Byte wraparound allows shifting down as well.
        private static void ChangeTiles(byte start, byte change)
        {
            for (int x = 0; x < MapWidth; x++)
                for (int y = 0; y < MapHeight; y++)
                    for (int i = 0; i < Layers; i++)
                    {
                        // For example, with start 10 and change 255, an index of 12 becomes (12 +
                        // 255) mod 256 = 11, because byte arithmetic wraps.
                        MapSquare Cell = GetMapSquareAtCell(x, y);
                        if (Cell.LayerTiles[i] >= start)
                            Cell.LayerTiles[i] += change;
                    }
        }
        #endregion

        #region Information Calculation Methods
        // In bounds checks
        public static bool InBounds(int tileX, int tileY) { return tileX.Between(0, MapWidth - 1) && tileY.Between(0, MapHeight - 1); }
        public static bool InBounds(float tileX, float tileY) { return InBounds((int)tileX, (int)tileY); }
        public static bool InBounds(Point tile) { return InBounds(tile.X, tile.Y); }
        public static bool InBounds(Vector2 tile) { return InBounds(tile.X, tile.Y); }

        // Information Checks
        public static bool CellsContain(int tileX, int tileY) { return InBounds(tileX, tileY) && MapCells.Count >= tileX && MapCells[tileX].Count >= tileY; }
        public static bool CellsContain(float tileX, float tileY) { return CellsContain((int)tileX, (int)tileY); }
        public static bool CellsContain(Point tile) { return CellsContain(tile.X, tile.Y); }
        public static bool CellsContain(Vector2 tile) { return CellsContain(tile.X, tile.Y); }
        /// <summary>
        /// Pixels are converted to cells before the check, so negative pixels down to -31 still
        /// count as cell 0 with 32-pixel tiles.
        /// </summary>
        public static bool InBoundsByPixelLocation(int pixelX, int pixelY) { return InBounds(GetCellByPixelX(pixelX), GetCellByPixelY(pixelY)); }
        public static bool InBoundsByPixelLocation(float pixelX, float pixelY) { return InBoundsByPixelLocation((int)pixelX, (int)pixelY); }
        public static bool InBoundsByPixelLocation(Point position) { return InBoundsByPixelLocation(position.X, position.Y); }
        public static bool InBoundsByPixelLocation(Vector2 position) { return InBoundsByPixelLocation(position.X, position.Y); }

        // Modification
        public static void NewMap(int width, int height, int reflectors, int teleporters, string next, string name, string theme, byte background)
        {
            // The map is cleared and then refilled with width columns of height new squares each,
            // replacing any map already loaded.
            ClearMap(); CurrentMap = name; CurrentTheme = theme; CurrentBackground = background;
            Level.ReflectorLimit = reflectors; Level.TeleporterLimit = teleporters; Level.NextLevel = next;
            for (int x = 0; x < width; x++) { MapCells.Add(new List<MapSquare>()); for (int y = 0; y < height; y++) MapCells[x].Add(MapSquare.Zero); }
        }
        //forward adds at the start; otherwise at the end.
        public static void AddWidth(bool forward)
        {
            // The height is captured before inserting, because MapHeight reads column 0. When
            // forward is true, column 0 is the new empty list, and MapHeight would then report 0.
            int height = MapHeight;
            MapCells.Insert(forward ? 0 : MapWidth, new List<MapSquare>());
            // After the insert, MapWidth - 1 is the index of the newly appended column.
            for (int y = 0; y < height; y++) MapCells[forward ? 0 : MapWidth - 1].Insert(0, MapSquare.Zero);
            Camera.ResetWorldRectangle();
        }
        public static void AddHeight(bool forward)
        {
            // When forward is true, every column gets a square at index 0, which shifts all
            // existing cells down one row.
            for (int x = 0; x < MapWidth; x++) MapCells[x].Insert(forward ? 0 : MapCells[x].Count, MapSquare.Zero);
            Camera.ResetWorldRectangle();
        }
        public static void RemoveWidth(bool forward)
        {
            // This removes the first or last column. An empty map has no column to remove, and
            // RemoveAt throws.
            MapCells.RemoveAt(forward ? 0 : MapWidth - 1);
            Camera.ResetWorldRectangle();
        }
        public static void RemoveHeight(bool forward)
        {
            for (int x = 0; x < MapWidth; x++) MapCells[x].RemoveAt(forward ? 0 : MapCells[x].Count - 1);
            Camera.ResetWorldRectangle();
        }
        #endregion
        #endregion

        #region Render Methods
        public static void Update(GameTime gameTime)
        {
            // The offset cycles through 0 to 63, one step per update. Because that matches the
            // 64-pixel background tiles, the scrolling loops without a visible jump.
            backgroundOffset += 1; if (backgroundOffset >= 64) backgroundOffset = 0;
        }
        public static void Draw(SpriteBatch spriteBatch)
        {
            DrawBackground(spriteBatch);        //Draw Background
            // The start is widened by one cell to the left and up, and the end includes the cell
            // under the far viewport edge. For example, camera X 100 with 32-pixel cells and an
            // 800-pixel viewport covers columns 2 through 28. InBounds then filters out any cells
            // off the map.
            Point minimumCellViewBounds = new Point(GetCellByPixelX((int)Camera.Position.X) - 1, GetCellByPixelY((int)Camera.Position.Y) - 1); //Determine Draw Bounds
            Point maximumCellViewBounds = new Point(GetCellByPixelX((int)Camera.Position.X + Camera.ViewPortWidth), GetCellByPixelY((int)Camera.Position.Y + Camera.ViewPortHeight));
            for (int x = minimumCellViewBounds.X; x <= maximumCellViewBounds.X; x++)
                for (int y = minimumCellViewBounds.Y; y <= maximumCellViewBounds.Y; y++)
                    if (InBounds(x, y))
                        for (int z = 0; z < Layers; z++)
                        {
                            // In the editor, a hidden layer skips both the overlays and the tile
                            // for that layer.
                            if (EditorMode) { if (!ViewLayer[z]) continue; DrawEditModeItems(spriteBatch, x, y); }    //Draw extra edit mode items
                            // Higher layers get smaller depth values: 1.0, 0.9 and 0.875. The
                            // background is drawn with 10.
                            float layerDepth = 0; switch (z) { case 0: layerDepth = 1.000f; break; case 1: layerDepth = .900f; break; case 2: layerDepth = .875f; break; }
                            if (GetTileIndexAtCell(x, y, z) == 0) continue;    // Blank tile in this layer, so don't draw it!
                            Point selected = Level.SelectedTile;
                            // Outside the editor, tiles are tinted only on layer 0. The selected
                            // cell is drawn at 25% alpha and its four orthogonal neighbours at
                            // 75%, while diagonal neighbours stay opaque.
                            spriteBatch.Draw(TileSheet, CellScreenRectangle(x, y), TileSourceRectangle(GetTileIndexAtCell(x, y, z)), EditorMode ? Color.White : (new Point(x, y) == selected && z == 0) ? new Color(1f, 1f, 1f, .25f) : ((new Point(x - 1, y) == selected || new Point(x + 1, y) == selected || new Point(x, y - 1) == selected || new Point(x, y + 1) == selected) && z == 0) ? new Color(1f, 1f, 1f, .75f) : Color.White, layerDepth);
                        }
        }
        public static void DrawBackground(SpriteBatch spriteBatch, int background)
        {
            // Background 31 scrolls only horizontally and to the right, so it starts one column
            // early at -1 to cover the gap opened on the left. The end reaches one 64-pixel tile
            // past the camera's original size in both directions.
            Point minSpot = new Point(background == 31 ? -1 : 0, 0); Point maxSpot = new Point(Camera.OriginalWidth / 64 + 1, Camera.OriginalHeight / 64 + 1);
            for (int x = minSpot.X; x <= maxSpot.X; x++)
                for (int y = minSpot.Y; y <= maxSpot.Y; y++)
                    spriteBatch.Draw(TileSets["Backgrounds"], new Rectangle((x * 64) - (background == 31 ? -backgroundOffset : backgroundOffset), (y * 64) - (background == 31 ? 0 : backgroundOffset), 64, 64), new Rectangle(background * 32, 0, 32, 32), Color.White, 10f);
        }
        public static void DrawBackground(SpriteBatch spriteBatch) { DrawBackground(spriteBatch, CurrentBackground); }

        public static void DrawEditModeItems(SpriteBatch spriteBatch, int x, int y)
        {
            Rectangle cell = CellScreenRectangle(x, y);
            if (ViewGrid) spriteBatch.DrawDashedBox(cell, 2, 1, true, Color.Black);
            // Impassable cells are covered with tile 1 from the sheet, tinted a faint translucent
            // red, at depth 0.1.
            if (!CellIsPassable(x, y) && ViewCollision) spriteBatch.Draw(TileSheet, cell, TileSourceRectangle(1), new Color(255, 0, 0, 30), 0.1f);
            // This reads MapCells directly, so it expects x and y to be in bounds, as Draw has
            // already checked.
            if (MapCells[x][y].CodeValue != "" && ViewCode) spriteBatch.DrawText(Sys.Fonts["Debug"], MapCells[x][y].CodeValue, new Vector2(cell.X, cell.Y), Color.White);
        }
        #endregion
    }
}
