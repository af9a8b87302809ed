/*
 * These tests drive the engine's static state (Map, Camera, Level, Sys), so all of them share it.
 * xUnit builds a new instance for each test, and that instance's constructor resets the map cells,
 * sets 32-pixel tiles and three layers, and sizes the camera to 1280×720. The camera figures below
 * are worked from that reset. Dispose turns editor mode off again and deletes the test's temporary
 * file. That cleanup matters because xUnit runs one class's tests one after another and a later
 * test would otherwise inherit the clamping.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Reflector_Engine;
using Xunit;

namespace Reflector.Tests
{
    /// <summary>
    /// The engine library's calls that the game itself does not make: map files and editing,
    /// map queries, the camera, animations, reflector turns and the extensions.
    /// </summary>
    public class EngineTests : IDisposable
    {
        /// <summary>
        /// GetTempFileName creates an empty file with a unique name, so each test has its own file
        /// to save into and truncate.
        /// </summary>
        private readonly string file = Path.GetTempFileName();

        public EngineTests()
        {
            Map.MapCells = new List<List<MapSquare>>();
            Map.TileWidth = Map.TileHeight = 32;
            Map.Layers = 3;
            // At zoom 1 the viewport matches this 1280×720 size, which the later sizes and
            // positions depend on.
            Camera.Initialize(1280, 720);
        }

        public void Dispose()
        {
            Map.EditorMode = false;
            File.Delete(file);
        }

        #region Maps
        [Fact]
        public void AMapSavedAndLoadedBackIsTheSame()
        {
            // The argument order is shown by the asserts: width, height, reflector limit,
            // teleporter limit, next level, name, theme, background.
            Map.NewMap(3, 2, 4, 1, "7", "Name", "Theme", 5);
            // Layer 1 of cell (2,1) gets tile 9, so that cell's layers read back as 0, 9, 0.
            Map.SetTileAtCell(2, 1, 1, 9);
            Map.GetMapSquareAtCell(2, 1).CodeValue = "Goal Red";
            Map.GetMapSquareAtCell(0, 1).Passable = false;
            Map.SaveMap(new FileStream(file, FileMode.Create));

            // Overwriting the map with a blank 1×1 one means the asserts can only pass if LoadMap
            // restores every value from the file.
            Map.NewMap(1, 1, 0, 0, "", "", "", 0);
            Map.LoadMap(new FileStream(file, FileMode.Open));

            Assert.Equal(new[] { 3, 2, 4, 1 }, new[] { Map.MapWidth, Map.MapHeight, Level.ReflectorLimit, Level.TeleporterLimit });
            Assert.Equal(new[] { "7", "Name", "Theme" }, new[] { Level.NextLevel, Map.CurrentMap, Map.CurrentTheme });
            Assert.Equal(5, Map.CurrentBackground);
            Assert.Equal(new byte[] { 0, 9, 0 }, Map.GetMapSquareAtCell(2, 1).LayerTiles);
            Assert.Equal("Goal Red", Map.CellCodeValue(2, 1));
            Assert.False(Map.CellIsPassable(0, 1));
            Assert.True(Map.CellIsPassable(1, 1));
        }

        [Fact]
        public void ATruncatedMapFileLeavesTheMapEmpty()
        {
            Map.NewMap(3, 2, 1, 0, "2", "Name", "Theme", 0);
            Map.SaveMap(new FileStream(file, FileMode.Create));
            // Halving the file cuts it off partway through, and the load must then give a map of
            // width 0 rather than a partly filled one.
            using (FileStream stream = new FileStream(file, FileMode.Open)) stream.SetLength(stream.Length / 2);

            Map.LoadMap(new FileStream(file, FileMode.Open));

            Assert.Equal(0, Map.MapWidth);
        }

        [Fact]
        public void ColumnsAndRowsAreAddedAndRemovedAtBothSidesKeepingTheCells()
        {
            Map.NewMap(2, 2, 0, 0, "", "", "", 0);
            Map.GetMapSquareAtCell(0, 0).CodeValue = "a";
            Map.GetMapSquareAtCell(1, 1).CodeValue = "b";

            // After one column and one row are added at each side, "a" and "b" sit one step in,
            // and the new corner (3,3) is a blank cell.
            Map.AddWidth(true);
            Map.AddHeight(true);
            Map.AddWidth(false);
            Map.AddHeight(false);
            Assert.Equal(new[] { 4, 4 }, new[] { Map.MapWidth, Map.MapHeight });
            Assert.Equal(new[] { "a", "b", "" }, new[] { Map.CellCodeValue(1, 1), Map.CellCodeValue(2, 2), Map.CellCodeValue(3, 3) });

            // Removing with true drops the first column and row, since "a" returns to (0,0);
            // removing with false then drops the last ones and leaves the original 2×2 cells.
            Map.RemoveWidth(true);
            Map.RemoveHeight(true);
            Assert.Equal(new[] { "a", "b" }, new[] { Map.CellCodeValue(0, 0), Map.CellCodeValue(1, 1) });
            Map.RemoveWidth(false);
            Map.RemoveHeight(false);
            Assert.Equal(new[] { 2, 2 }, new[] { Map.MapWidth, Map.MapHeight });
            Assert.Equal(new[] { "a", "b" }, new[] { Map.CellCodeValue(0, 0), Map.CellCodeValue(1, 1) });
        }

        [Fact]
        public void RemoveLayerClampsItsLayer()
        {
            Map.NewMap(1, 1, 0, 0, "", "", "", 0);
            for (int layer = 0; layer < 3; layer++) Map.SetTileAtCell(0, 0, layer, 5);

            // With three layers, 7 is clamped to layer 2 and -1 to layer 0. Each call blanks only
            // that layer's tile and keeps three entries in the cell.
            Map.RemoveLayer(7);
            Assert.Equal(new byte[] { 5, 5, 0 }, Map.GetMapSquareAtCell(0, 0).LayerTiles);
            Map.RemoveLayer(-1);
            Assert.Equal(new byte[] { 0, 5, 0 }, Map.GetMapSquareAtCell(0, 0).LayerTiles);
        }

        [Fact]
        public void QueriesByPixelLookAtTheCellUnderThePixel()
        {
            Map.NewMap(3, 3, 0, 0, "", "", "", 0);
            Map.GetMapSquareAtCell(1, 1).Passable = false;

            // With 32-pixel tiles, pixel (40,63) and pixel (32,32) both fall in cell (1,1). Pixel
            // (31,40) falls in cell (0,1). The map is 96 pixels wide, so 95 is the last pixel
            // inside it and 96 is outside.
            Assert.False(Map.CellIsPassableByPixel(new Point(40, 63)));
            Assert.False(Map.CellIsPassableByPixel(new Vector2(32, 32)));
            Assert.True(Map.CellIsPassableByPixel(new Point(31, 40)));
            Assert.True(Map.InBoundsByPixelLocation(95, 95));
            Assert.False(Map.InBoundsByPixelLocation(96, 0));
            // Off the map a cell reads as the blank, passable square.
            Assert.Equal("", Map.CellCodeValue(5, 5));
        }
        #endregion

        #region Camera
        [Fact]
        public void ZoomIsClampedAndSetsTheViewport()
        {
            // The argument is a percentage clamped to 0.25–2, and the viewport is the screen size
            // divided by the zoom: 50 gives 0.5 and 2560×1440, 1000 gives 2 and 640×360, and 1
            // gives 0.25.
            Camera.Zoom(50);
            Assert.Equal(new[] { 2560, 1440 }, new[] { Camera.ViewPortWidth, Camera.ViewPortHeight });
            Camera.Zoom(1000);
            Assert.Equal(2f, Camera.CurrentZoom);
            Assert.Equal(new[] { 640, 360 }, new[] { Camera.ViewPortWidth, Camera.ViewPortHeight });
            Camera.Zoom(1);
            Assert.Equal(0.25f, Camera.CurrentZoom);
        }

        [Fact]
        public void AMapResizeAtAZoomKeepsTheZoomedViewport()
        {
            Map.NewMap(2, 2, 0, 0, "", "", "", 0);
            Camera.Zoom(50);
            // The resize recomputes the world as 3×2 tiles, which is 96×64 pixels, and leaves the
            // zoomed viewport as it was.
            Map.AddWidth(false);
            Assert.Equal(new[] { 2560, 1440 }, new[] { Camera.ViewPortWidth, Camera.ViewPortHeight });
            Assert.Equal(new Rectangle(0, 0, 96, 64), Camera.WorldRectangle);
        }

        [Fact]
        public void OnlyTheEditorClampsThePositionToTheWorld()
        {
            Map.NewMap(100, 50, 0, 0, "", "", "", 0);
            // The map now has 51 rows, so the world is 3200×1632 pixels. Outside the editor, a
            // position off the world is kept as given.
            Map.AddHeight(false);
            Camera.Position = new Vector2(-50, 5000);
            Assert.Equal(new Vector2(-50, 5000), Camera.Position);

            Map.EditorMode = true;
            Camera.Position = new Vector2(-50, 5000);
            // In the editor, the position is clamped to the range from 0 to the world size less
            // the viewport: x gives 0, and y gives 1632 − 720 = 912.
            Assert.Equal(new Vector2(0, 51 * 32 - 720), Camera.Position);
            Camera.Move(new Vector2(5000, -10));
            // The move is clamped the same way: x becomes 3200 − 1280 = 1920, and y becomes 912 −
            // 10 = 902.
            Assert.Equal(new Vector2(3200 - 1280, 51 * 32 - 730), Camera.Position);
        }

        [Fact]
        public void LookAtCentresThePointAndConversionsFollowThePosition()
        {
            Camera.Zoom(200);
            // At zoom 2 the viewport is 640×360, so centring on (1000,500) gives the corner (1000
            // − 320, 500 − 180) = (680,320).
            Camera.LookAt(new Vector2(1000, 500));
            Assert.Equal(new Vector2(680, 320), Camera.Position);
            Assert.True(Camera.ObjectIsVisible(new Rectangle(1000, 500, 1, 1)));
            // The view ends at x = 680 + 640 = 1320, so a rectangle at 1330 is out of view until
            // the extra arguments are passed.
            Assert.False(Camera.ObjectIsVisible(new Rectangle(1330, 500, 1, 1)));
            Assert.True(Camera.ObjectIsVisible(new Rectangle(1330, 500, 1, 1), 20, 0));
            // The conversions only subtract or add the position, with no scaling for the zoom.
            Assert.Equal(new Vector2(320, 180), Camera.WorldToScreen(new Vector2(1000, 500)));
            Assert.Equal(new Rectangle(1000, 500, 8, 8), Camera.ScreenToWorld(new Rectangle(320, 180, 8, 8)));
        }
        #endregion

        #region Animation and reflectors
        private static List<int> Frames(Animation animation, int updates)
        {
            List<int> frames = new List<int>();
            // Setting Sys.Timer to exactly one frame length makes the frames listed in these tests
            // follow from one step per Update. Each Update is given an empty GameTime.
            Sys.Timer = animation.FrameLength;
            for (int i = 0; i < updates; i++)
            {
                animation.Update(new GameTime());
                frames.Add(animation.CurrentFrame);
            }
            return frames;
        }

        [Fact]
        public void ALoopingBackAndForthAnimationTurnsAtEachEnd()
        {
            // Frames 0–3 bounce back and forth: the last frame shows twice at the top turn, while
            // frame 0 shows once at the bottom turn.
            Animation animation = new Animation(null, 16, 16, 0, 0, 4, true);
            animation.Play();
            Assert.Equal(new[] { 1, 2, 3, 3, 2, 1, 0, 1 }, Frames(animation, 8));
        }

        [Fact]
        public void AnAnimationPlayedOnceStopsOnItsFirstFrame()
        {
            Animation forwards = new Animation(null, 16, 16, 4, 0, 4) { LoopAnimation = false };
            forwards.Play();
            // Frames 4–7 played once run 5, 6 and 7, then go back to frame 4 and stay there.
            Assert.Equal(new[] { 5, 6, 7, 4, 4 }, Frames(forwards, 5));
            Assert.True(forwards.FinishedPlaying);

            Animation backwards = new Animation(null, 16, 16, 0, 0, 4) { LoopAnimation = false };
            backwards.Play(true);
            // Played backwards, the animation starts from frame 3, steps down to frame 0, stays
            // there and becomes inactive.
            Assert.Equal(new[] { 2, 1, 0, 0 }, Frames(backwards, 4));
            Assert.True(backwards.FinishedPlaying);
            Assert.False(backwards.Active);
        }

        [Fact]
        public void AForwardPlayAfterABackwardsPlayRunsForwards()
        {
            Animation animation = new Animation(null, 16, 16, 0, 0, 4);
            animation.Play(true);
            Frames(animation, 1);
            animation.Play();
            // The backwards step before this play is dropped: the forward play starts again from
            // frame 0 and loops.
            Assert.Equal(new[] { 1, 2, 3, 0, 1 }, Frames(animation, 5));
        }

        [Fact]
        public void AReflectorTurnsRoundTheFourRotations()
        {
            // Only a "Reflector" entry is needed, and a null texture is enough for this test.
            Sys.Game = new Dictionary<string, Texture2D> { { "Reflector", null } };
            Reflector_Engine.Reflector reflector = new Reflector_Engine.Reflector(Point.Zero);
            List<Rotation> left = new List<Rotation>(), right = new List<Rotation>();
            for (int i = 0; i < 4; i++) { reflector.TurnLeft(); left.Add(reflector.Rotation); }
            for (int i = 0; i < 4; i++) { reflector.TurnRight(); right.Add(reflector.Rotation); }

            // A new reflector starts at DiagonalRight. In the enum's order, a left turn steps down
            // and wraps (2, 1, 0, 3, 2) and a right turn steps up and wraps (2, 3, 0, 1, 2).
            Assert.Equal(new[] { Rotation.Vertical, Rotation.DiagonalLeft, Rotation.Horizontal, Rotation.DiagonalRight }, left);
            Assert.Equal(new[] { Rotation.Horizontal, Rotation.DiagonalLeft, Rotation.Vertical, Rotation.DiagonalRight }, right);
        }
        #endregion

        #region Extensions
        [Fact]
        public void MakeMultipleOfRoundsUpToAMultiple()
        {
            // The value rounds up to the next multiple: 9 gives 12, −9 gives −8, and 6 by 2.5
            // gives 7.5. A multiple of 0 returns the value unchanged.
            Assert.Equal(12, 9.MakeMultipleOf(4));
            Assert.Equal(8, 8.MakeMultipleOf(4));
            Assert.Equal(9, 9.MakeMultipleOf(0));
            Assert.Equal(-8, (-9).MakeMultipleOf(4));
            Assert.Equal((byte)12, ((byte)9).MakeMultipleOf((byte)4));
            Assert.Equal(12u, 10u.MakeMultipleOf(6u));
            Assert.Equal(12f, 9.5f.MakeMultipleOf(4f));
            Assert.Equal(7.5m, 6m.MakeMultipleOf(2.5m));
        }

        [Fact]
        public void ToWordSpellsNumbers()
        {
            // Only "Zero" and "Negative" are capitalised. Hundreds are followed by "and", and tens
            // and units are joined by a hyphen.
            Assert.Equal("Zero", 0.ToWord());
            Assert.Equal("five", 5.ToWord());
            Assert.Equal("one hundred and five", 105.ToWord());
            Assert.Equal("twenty-one", 21.ToWord());
            Assert.Equal("two thousand", 2000.ToWord());
            Assert.Equal("one million two hundred and thirty-four thousand five hundred and sixty-seven", 1234567.ToWord());
            Assert.Equal("Negative forty", (-40).ToWord());
        }

        [Fact]
        public void FindLastIndexSearchesBackwards()
        {
            // Typing the lists as IList makes the calls bind to the extension methods rather than
            // to List's own methods.
            IList<int> list = new List<int> { 1, 2, 3, 2, 1 };
            Assert.Equal(3, list.FindLastIndex(Item => Item == 2));
            // The search starts at index 2 and goes backwards, so it finds the 2 at index 1. With
            // a count of 1 from index 4, only the final 1 is checked.
            Assert.Equal(1, list.FindLastIndex(2, Item => Item == 2));
            Assert.Equal(-1, list.FindLastIndex(4, 1, Item => Item == 2));
            Assert.Equal(-1, ((IList<int>)new List<int>()).FindLastIndex(Item => true));
        }

        [Fact]
        public void RemoveAllRemovesEveryMatch()
        {
            IList<int> list = new List<int> { 2, 2, 3, 4, 5, 6 };
            list.RemoveAll(Item => Item % 2 == 0);
            Assert.Equal(new[] { 3, 5 }, list);
        }
        #endregion
    }
}
