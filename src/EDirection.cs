/// <summary>
/// Four directions, with None for no direction. Each direction is a single bit, so
/// LevelGenerator can add them as flags.
/// </summary>
public enum EDirection
{
    None = 0,
    Left = 1,
    Right = 2,
    Up = 4,
    Down = 8
}
