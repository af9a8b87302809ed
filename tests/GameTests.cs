/*
 * Tests the game as a whole: each test gets a Game1 from TestGame, advances it frame by frame with
 * RunOneFrame, and checks the static state it shares through Map, Level, Sys, Audio and Guide. The
 * constructor points XDG_DATA_HOME at a folder of the instance's own before any game starts, so
 * saves land there. Dispose restores trial mode and removes that folder. Tests in the assembly run
 * one at a time because they all share that static state.
 */
using System;
using System.IO;
using System.Threading;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Reflector;
using Reflector_Engine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Reflector.Tests
{
    public class GameTests : IDisposable
    {
        // Saves go under a local application data folder of the test's own, removed afterwards.
        private readonly string data = Path.Combine(Path.GetTempPath(), "reflector-tests-" + Guid.NewGuid());
        /// <summary>
        /// Where the game's save ends up while XDG_DATA_HOME points at the test folder; tests read
        /// it or plant a file there.
        /// </summary>
        private string SaveFile { get { return Path.Combine(data, "Reflector", "Reflector.sav"); } }

        public GameTests() { Environment.SetEnvironmentVariable("XDG_DATA_HOME", data); }

        public void Dispose()
        {
            // Trial mode is put back on so the next test starts in it; tests that need a save
            // written switch it off themselves.
            Guide.IsTrialMode = true;
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
            if (Directory.Exists(data)) Directory.Delete(data, true);
        }

        [Fact]
        public void StartLoadsMapOneAndDraws()
        {
            using (Game1 game = TestGame.Start())
            {
                Assert.Equal("Map 1", Map.CurrentMap);
                Ball ball = Assert.Single(Level.Balls);
                Assert.Equal(new Point(2, 3), ball.Tile);
                Assert.Equal(GameColor.Red, ball.GameColor);
            }
        }

        [Fact]
        public void OutsideTrialModeASaveIsWrittenAndALaterLoadBringsItBack()
        {
            // Saves are written only outside trial mode, as InTrialModeASaveRequestIsDropped
            // shows.
            Guide.IsTrialMode = false;
            using (Game1 game = TestGame.Start())
            {
                Sys.HighestLevel = 2; Audio.EffectVolume = 0.5f; Audio.SongVolume = 0.25f;
                Sys.GameSaveRequested = true;
                // One frame is enough to act on the request and write the file that is read back
                // below.
                game.RunOneFrame();
                XElement save = XElement.Load(SaveFile);
                Assert.Equal(new[] { "2", "0.5", "0.25" }, new[] { save.Element("MaxLevel").Value, save.Element("EffectVolume").Value, save.Element("SongVolume").Value });

                // The values are moved away from the saved ones, so the load is seen restoring 2,
                // 0.5 and 0.25.
                Sys.HighestLevel = 1; Audio.EffectVolume = Audio.SongVolume = 1f;
                Sys.GameLoadRequested = true;
                game.RunOneFrame();
                Assert.Equal(2, Sys.HighestLevel);
                Assert.Equal(0.5f, Audio.EffectVolume);
                Assert.Equal(0.25f, Audio.SongVolume);
            }
        }

        [Fact]
        public void InTrialModeASaveRequestIsDropped()
        {
            using (Game1 game = TestGame.Start())
            {
                Sys.GameSaveRequested = true;
                game.RunOneFrame();
                // The request is cleared even though nothing is written, so it is not retried on
                // later frames.
                Assert.False(Sys.GameSaveRequested);
                Assert.False(File.Exists(SaveFile));
            }
        }

        [Fact]
        public void ASaveThatIsNotXmlResetsProgress()
        {
            Guide.IsTrialMode = false;
            // The bad file must be in place before the game starts, because progress is read on
            // its first frame.
            Directory.CreateDirectory(Path.GetDirectoryName(SaveFile));
            File.WriteAllText(SaveFile, "not a save");
            // Non-default values, so a reset is seen as 1, 1 and 1.
            Sys.HighestLevel = 2; Audio.EffectVolume = Audio.SongVolume = 0.5f;

            // Progress is loaded on the first frame.
            using (Game1 game = TestGame.Start())
            {
                Assert.Equal(1, Sys.HighestLevel);
                Assert.Equal(1f, Audio.EffectVolume);
                Assert.Equal(1f, Audio.SongVolume);
            }
        }

        [Fact]
        public void AGameThatFailsToStartIsFollowedByTheCrashScreen()
        {
            // As Program runs them: the game, then the crash screen with what escaped it
            Directory.Move("Content/Maps", "Maps.moved");
            try
            {
                // A game was disposed earlier in this process, so sound has to be made startable
                // again before this one.
                TestGame.ResetSound();
                // With the maps folder moved away, Run throws DirectoryNotFoundException, and that
                // exception is handed to the crash screen.
                Exception escaped = Assert.Throws<DirectoryNotFoundException>(() => { using (Game1 game = new Game1()) game.Run(); });
                // The timer calls Exit after one second so that crash.Run returns and the test can
                // finish.
                using (Crash crash = new Crash(escaped))
                using (new Timer(_ => crash.Exit(), null, 1000, Timeout.Infinite))
                    crash.Run();
            }
            finally { Directory.Move("Maps.moved", "Content/Maps"); }
        }
    }
}
