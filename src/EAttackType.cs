/// <summary>
/// Attack kinds; Degrader resolves a boss kill with the Partition value.
/// </summary>
public enum EAttackType
{
    None,
    Normal,
    Distance,
    Laser,
    Explosive,
    Chute,
    Partition
}
