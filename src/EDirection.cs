/// <summary>
/// Four directions, with None for no direction.
/// </summary>
public enum EDirection
{
    None,
    Left,
    Right,
    Up,
    Down
}
