using Microsoft.Xna.Framework;
using Reflector;
using Reflector_Engine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Reflector.Tests
{
    public class GameTests
    {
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
    }
}
