/// <summary>
/// Enemy kinds; Skeleton is the first and default value.
/// </summary>
public enum EEnemyType
{
    Skeleton,
    Zombie,
    Observeur,
    SuperObserveur,
    Bat,
    BlackHole,
    Statue,
    Sword,
    Bombe,
    BombeAPied,
    Shadow
}
