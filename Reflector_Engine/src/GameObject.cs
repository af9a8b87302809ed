/*
 * Base for tile-bound objects; subclasses set the tile that Tile exposes.
 */
using Microsoft.Xna.Framework;

namespace Reflector_Engine
{
    public class GameObject
    {
        protected Point tile;

        public Point Tile { get { return tile; } }

        public GameObject()
        {
        }
    }
}
