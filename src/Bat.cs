using UnityEngine;

/// <summary>
/// Flying melee enemy.
/// </summary>
public class Bat: EnemyMelee
{
    // Start is called before the first frame update
    void Start()
    {
        base.Start();
        m_canFly = true;
    }
}
