/// <summary>
/// ETrapeState values; Normal is the first and default value.
/// </summary>
public enum ETrapeState
{
    Normal,
    Activated,
    Rumbling,
    Open,
    
}
