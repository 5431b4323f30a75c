/// <summary>
/// Enemy state; Alive is the default value.
/// </summary>
public enum EEtatEnnemi
{
    Alive,
    Stoned,
    Dead,   
}
