namespace Reflector_Engine
{
    /// <summary>
    /// The ways a reflector can face, in the order of the reflector sheet's rows.
    /// </summary>
    public enum Rotation
    {
        DiagonalLeft,
        Vertical,
        DiagonalRight,
        Horizontal
    }
}
