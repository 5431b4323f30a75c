/*
 * Partition built from Left, Right, Left, the value 3 and its name. PartUpdate sets m_confused to
 * 3 on every enemy in the current room and attaches effect token 4 at 0.75 units above each one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Partitions
{
    public class ErebeSeren : Partition
    {
        public ErebeSeren() : base(new List<EDirection> { EDirection.Left, EDirection.Right, EDirection.Left }, 3, "ErebeSeren")
        {
        }

        public override void PartUpdate()
        {
            foreach (Enemy enemy in GameManager.Instance.m_currentRoom.m_enemiesObjects)
            {
                enemy.m_confused = 3;
                GameObject go = GameObject.Instantiate<GameObject>(CustomDictionary.m_effectTokens[4], enemy.transform);

                go.transform.SetParent(enemy.transform);
                go.transform.localPosition = new Vector3(0, 0.75f, 0);
                // The token and its duration are appended together, so index i of m_effectTokens
                // matches index i of m_durationTokens.
                enemy.m_effectTokens.Add(go);
                enemy.m_durationTokens.Add(3);
            }
        }

    }
}
