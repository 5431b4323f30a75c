/*
 * A stationary melee boss that summons enemies each turn and ends the run when a Partition attack
 * strikes it. Start links its life count to the HUD PartitionBoss, shows the Degrader group and
 * opens dialogue 42 with its own sprite. A Partition hit kills every Zombie, EnnemiDistance and
 * Bat in the scene and opens dialogue 43 with EndThis as its callback. Ending then fades to black,
 * destroys the GameManager object and loads the endless corridor.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Hades : Enemy
{
    public PartitionBoss m_partitionBoss;
    public GameObject zombiePrefab;
    public GameObject squelettePrefab;
    public GameObject batPrefab;

    public int m_nbMaxenemies = 6;

    void Start()
    {
        base.Start();
        m_distanceAtk = false;
        m_canFly = false;
        m_nbLife = 3;
        m_partitionBoss = GameManager.Instance.m_hud.transform.Find("Partitions/Degrader/Partition").GetComponent<PartitionBoss>();
        m_partitionBoss.Setup(this, m_nbLife);
        AddPartition();
        GameManager.Instance.m_hud.uiDialogue.SetImage(GetComponent<SpriteRenderer>().sprite);
        GameManager.Instance.m_hud.uiDialogue.SetSize(600,800);
        GameManager.Instance.m_hud.uiDialogue.EnableUIDialogue(42, false);

    }

    private int GetLifesRemaining()
    {
        return m_nbLife;
    }

    private void SetLifesRemaining(int life)
    {
        m_nbLife = life;
    }

    private GameObject randomEnemyType()
    {
        // Integer Random.Range excludes 4, so the values 1, 2 and 3 pick zombie, skeleton or bat,
        // each one time in three.
        int randomValue = Random.Range(1, 4);

        GameObject enemy;

        if (randomValue == 1)
        {
            enemy = zombiePrefab;
        }
        else if (randomValue == 2)
        {
            enemy = squelettePrefab;
        }
        else
        {
            enemy = batPrefab;
        }

        return enemy;
    }

    public override bool ActAttack()
    {
        bool canAct = base.ActAttack();
        if(GameManager.Instance.m_currentRoom.m_enemiesObjects.Count - 1 < m_nbMaxenemies && m_etat != EEtatEnnemi.Dead)
        {
            UpSpawnableNodes();
            GameObject enemy = randomEnemyType();
            // The node list is chosen by the prefab's own m_canFly, so a flying prefab gets a free
            // flyable node whenever one exists.
            Node node = randomNodeInList(enemy.GetComponent<Enemy>().m_canFly);
            SpawnEnemy(node, enemy);
        }
        return canAct;
    }

    public override void ResolveAttack(EAttackType eAttackType)
    {
        // Other attack types are ignored.
        if (eAttackType != EAttackType.Partition)
            return;

        Enemy[] enemies = FindObjectsOfType<Zombie>();
        enemies = enemies.Concat(FindObjectsOfType<EnnemiDistance>()).Concat(FindObjectsOfType<Bat>()).ToArray();

        foreach (Enemy enemy in enemies)
        {
            // EAttackType.None is passed, so each enemy runs its own ResolveAttack.
            enemy.ResolveAttack(EAttackType.None);
        }

        GameManager.Instance.m_hud.uiDialogue.AddCallback(EndThis);
        GameManager.Instance.m_hud.uiDialogue.EnableUIDialogue(43, false);
    }

    public void AddPartition()
    {
        GameManager.Instance.m_hud.transform.Find("Partitions/Degrader")
            .gameObject.SetActive(true);
    }
    /// <summary>
    /// Left empty: ActMove still runs and counts the turn as acted, but Hades stays in place.
    /// </summary>
    public override void Move(EDirection direction)
    {
    }
    public int EndThis(int that)
    {
        StartCoroutine(Ending());
        return 0;
    }
    private IEnumerator Ending()
    {
        yield return new WaitForSeconds(2);
        Animator animator = GameObject.Find("BlackFade").GetComponent<Animator>();
        animator.SetTrigger("FadeIn");
        // The animator takes the trigger at its next update, so the fade's state is read a frame on.
        yield return null;
        yield return new WaitForSeconds(animator.GetCurrentAnimatorStateInfo(0).length + 0.5f);
        Destroy(GameManager.Instance.gameObject);
        SceneManager.Instance.LoadEndlessCorridor();
    }

}
