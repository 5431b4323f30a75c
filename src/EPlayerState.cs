/// <summary>
/// Player state values; Moving is the first and default value.
/// </summary>
public enum EPlayerState
{
    Moving,
    Playing,
    Interacting,
    Lifting,
    EnnemyMoving,
    EnnemyAttacking,
    EnnemyPreparing

}
