using System.Collections.Generic;

namespace Reflector_Engine
{
    /// <summary>
    /// One cell of the map: a tile index per layer, a code value read by the level, and whether
    /// balls can pass. Cells are edited in place.
    /// </summary>
    public class MapSquare
    {
        public List<byte> LayerTiles;
        public string CodeValue;
        public bool Passable;

        /// <summary>
        /// A new blank square on every read: three blank layers, no code, passable.
        /// </summary>
        public static MapSquare Zero { get { return new MapSquare { LayerTiles = new List<byte> { 0, 0, 0 }, CodeValue = "", Passable = true }; } }
    }
}
