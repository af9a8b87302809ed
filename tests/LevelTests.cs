/*
 * Plays the maps by calling Level directly rather than through the keys, then advances time with
 * Step. Each test gets a fresh game already on Map 1. The constructor resets the highest level to
 * 1 and clears any pending save request. This means checks on progress and saving only see what
 * the test itself causes.
 */
using System;
using Microsoft.Xna.Framework;
using Reflector;
using Reflector_Engine;
using Xunit;

namespace Reflector.Tests
{
    /// <summary>
    /// Plays the maps through Level's own members, as its Update calls them for the keys.
    /// </summary>
    public class LevelTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor, so the game is started before the resets
        /// below.
        /// </summary>
        private readonly Game1 game = TestGame.Start();

        public LevelTests()
        {
            Sys.HighestLevel = 1;
            Sys.GameSaveRequested = false;
        }

        public void Dispose() { game.Dispose(); }

        // A quarter second each, one tile of a ball's travel
        private static void Step(int times)
        {
            for (int i = 0; i < times; i++)
            {
                // Update is given an empty GameTime, so the tick comes from Sys.Timer being set to
                // a quarter second before each call.
                Sys.Timer = 0.25f;
                Level.Update(new GameTime());
            }
        }

        [Fact]
        public void SolvingMapOneLoadsMapTwoAndRequestsASave()
        {
            // Same row as the red ball at (2,3). The reflector is turned left twice after placing.
            Level.SelectedTile = new Point(12, 3);
            Level.PlaceReflector();
            Level.TurnReflector(false);
            Level.TurnReflector(false);
            Level.Launch();
            // Ten steps bring the ball from (2,3) onto the reflector at (12,3); the rest let the
            // map finish.
            Step(14);

            Assert.Equal("Map 2", Map.CurrentMap);
            Assert.Equal(2, Sys.HighestLevel);
            Assert.True(Sys.GameSaveRequested);
        }

        [Fact]
        public void OnMapTwoWithoutAReflectorTheBarrierTakesTheBlueBallAndTheMapStartsOver()
        {
            Level.Load("2");
            Level.Launch();
            Step(5);
            // After five steps only the red ball is left, five tiles right of its start at (2,2).
            Ball red = Assert.Single(Level.Balls);
            Assert.Equal(GameColor.Red, red.GameColor);
            Assert.Equal(new Point(7, 2), red.Tile);

            Step(5);
            // The red ball gets home, but the map is reloaded rather than advanced, so its balls
            // are back at their starts. No progress or save request follows.
            Assert.True(red.Home);
            Assert.Equal("Map 2", Map.CurrentMap);
            Assert.Equal(new[] { new Point(2, 2), new Point(2, 6) }, Level.Balls.ConvertAll(Ball => Ball.Tile));
            Assert.Equal(1, Sys.HighestLevel);
            Assert.False(Sys.GameSaveRequested);
        }

        [Theory]
        [InlineData(Rotation.DiagonalRight, 0, "Up Down Left Right")]
        [InlineData(Rotation.Vertical, 1, "Left Right Down Up")]
        [InlineData(Rotation.DiagonalLeft, 2, "Down Up Right Left")]
        [InlineData(Rotation.Horizontal, 3, "Right Left Up Down")]
        public void AReflectorTurnsABallFromEachSide(Rotation rotation, int turnsLeft, string leaving)
        {
            // Coming in going right, left, down and up, the ball leaves the reflector as listed.
            Point[] ways = { new Point(1, 0), new Point(-1, 0), new Point(0, 1), new Point(0, -1) };
            // Going by the data and the check below, a new reflector starts DiagonalRight, and
            // each left turn moves it on through Vertical, DiagonalLeft and Horizontal.
            string[] names = leaving.Split(' ');
            Point reflectorTile = new Point(8, 5);
            for (int i = 0; i < ways.Length; i++)
            {
                // Map 1 is reloaded for each direction so the reflector and balls start fresh. Its
                // own ball is removed so that only the test ball moves.
                Level.Load("1");
                Level.Balls.Clear();
                Level.SelectedTile = reflectorTile;
                Level.PlaceReflector();
                for (int turn = 0; turn < turnsLeft; turn++) Level.TurnReflector(false);
                Assert.Equal(rotation, Level.Reflectors[0].Rotation);

                // The ball starts one tile before the reflector, moving toward it. Two steps take
                // it onto the reflector and one tile out. For example, with DiagonalRight a ball
                // moving right from (7,5) leaves going up and ends at (8,4).
                Level.Balls.Add(new Ball(reflectorTile - ways[i], GameColor.Blue, ways[i]));
                Level.Launch();
                Step(2);

                // The listed name is turned back into its direction through its place in the same
                // order as ways.
                Point expected = ways[Array.IndexOf(new[] { "Right", "Left", "Down", "Up" }, names[i])];
                Assert.Equal(reflectorTile + expected, Level.Balls[0].Tile);
            }
        }

        [Fact]
        public void PlacementIsRefusedOnAWallOnAReflectorAndPastTheLimit()
        {
            // (0,0) is a wall on Map 1.
            Level.SelectedTile = new Point(0, 0);
            Level.PlaceReflector();
            Assert.Empty(Level.Reflectors);

            Level.SelectedTile = new Point(5, 5);
            Level.PlaceReflector();
            // A second placement on the same tile is refused. The one at (6,5) shows that Map 1
            // allows only one reflector.
            Level.PlaceReflector();
            Level.SelectedTile = new Point(6, 5);
            Level.PlaceReflector();
            Assert.Equal(new Point(5, 5), Assert.Single(Level.Reflectors).Tile);
        }

        [Fact]
        public void TheCursorStaysOnTheMap()
        {
            Level.SelectedTile = new Point(0, 9);
            // At both corners tried, a move that would leave the map leaves the selection where it
            // was.
            Level.MoveSelection(-1, 1);
            Assert.Equal(new Point(0, 9), Level.SelectedTile);
            Level.SelectedTile = new Point(15, 0);
            Level.MoveSelection(1, -1);
            Assert.Equal(new Point(15, 0), Level.SelectedTile);
        }

        [Fact]
        public void LaunchingAgainStartsTheMapOver()
        {
            Level.Launch();
            Step(3);
            // The second Launch puts the ball back at (2,3), and it stays there through three more
            // steps.
            Level.Launch();
            Step(3);
            Assert.Equal(new Point(2, 3), Assert.Single(Level.Balls).Tile);
        }

        [Fact]
        public void NothingMovesWhileThePauseIsForced()
        {
            Level.Launch();
            Sys.ForcePause = true;
            // A quarter second passes, the same as one tile of travel, yet the ball stays put
            // while ForcePause is set.
            State.Update(new GameTime(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(0.25)));
            Sys.ForcePause = false;
            Assert.Equal(new Point(2, 3), Assert.Single(Level.Balls).Tile);

            // The same quarter second without the pause moves the ball one tile, from (2,3) to
            // (3,3).
            State.Update(new GameTime(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(0.25)));
            Assert.Equal(new Point(3, 3), Assert.Single(Level.Balls).Tile);
        }
    }
}
