/*
 * Once the level exists, replaces itself with a random enemy. The enemy is created at the same
 * place and node with this object's sprite. It then takes this object's place in the current
 * room's enemy list, and the original is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/* L'ombre est remplacée par un ennemi aléatoire qui garde l'apparence de l'ombre.
 */

public class Shadow : Enemy
{
    GameObject m_enemy;
    Node m_tempCurrentNode;

    public override IEnumerator SetupObjectOnGrid()
    {
        while (!GameManager.Instance.levelCreated)
        {
            yield return null;
        }

        m_tempCurrentNode = GameManager.Instance.m_customGrid.GetNodeAtPosition(transform.position);
        List<GameObject> enemies = CustomDictionary.GetEnemies();
        // Integer Random.Range excludes its upper bound, so the index runs from 0 to Count - 1.
        int index = Mathf.FloorToInt(Random.Range(0, enemies.Count));
        m_enemy = enemies[index];
        m_enemy = Instantiate(m_enemy, transform.position, Quaternion.identity);

        m_enemy.GetComponent<Spawnable>().m_currentNode = m_tempCurrentNode;

        m_enemy.SetActive(true);
        m_enemy.GetComponent<Enemy>().m_animator = m_enemy.GetComponent<Animator>();
        m_enemy.GetComponent<Enemy>().m_spriteRenderer = m_enemy.GetComponent<SpriteRenderer>();
        // Copies this object's sprite so the new enemy keeps its look.
        m_enemy.GetComponent<Enemy>().m_spriteRenderer.sprite = GetComponent<SpriteRenderer>().sprite;

        List<Enemy> tmpEnemies = GameManager.Instance.m_currentRoom.m_enemiesObjects;
        // The list is changed in place; removing before adding keeps the room from holding both
        // objects.
        tmpEnemies.Remove(GetComponent<Enemy>());
        tmpEnemies.Add(m_enemy.GetComponent<Enemy>());
        GameManager.Instance.m_currentRoom.m_enemiesObjects = tmpEnemies;

        // Destroyed only after the swap, so the room list never refers to a destroyed object.
        Destroy(gameObject);
    }
}
