namespace Reflector_Engine
{
    /// <summary>
    /// The colours of balls, barriers and goals, in the order of the barrier sheet's rows.
    /// </summary>
    public enum GameColor
    {
        Blue,
        Red,
        Green,
        Purple,
        Yellow,
        Orange
    }
}
