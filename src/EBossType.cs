/// <summary>
/// Boss kinds, with None as the default zero value.
/// </summary>
public enum EBossType
{
    None,
    Minotaure,
    Cerbere,
    Medusa,
    Hades
}
