/// <summary>
/// Enemy state; Normal is the default value.
/// </summary>
public enum EEtatEnnemi
{
    Normal,
    Stoned,
    Dead,   
}
