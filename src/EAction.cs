/// <summary>
/// Action kinds None, Music, Interract and Lift; None is the default.
/// </summary>
public enum EAction
{
    None,
    Music,
    Interract,
    Lift,
}
