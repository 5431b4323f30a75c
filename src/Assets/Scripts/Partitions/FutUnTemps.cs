/*
 * Partition built from Right, Left, Right, Down, the value 4 and its name. PartUpdate sets
 * m_stunned to 4 on every enemy in the current room and attaches effect token 5 at 0.7 units below
 * each one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Partitions
{
    public class FutUnTemps : Partition
    {
        public FutUnTemps() : base(new List<EDirection> { EDirection.Right, EDirection.Left, EDirection.Right, EDirection.Down }, 4, "FutUnTemps")
        {
        }

        public override void PartUpdate()
        {
            foreach (Enemy enemy in GameManager.Instance.m_currentRoom.m_enemiesObjects)
            {
                enemy.m_stunned = 4;
                GameObject go = GameObject.Instantiate<GameObject>(CustomDictionary.m_effectTokens[5], enemy.transform);

                go.transform.SetParent(enemy.transform);
                go.transform.localPosition = new Vector3(0, -0.7f, 0);
                // The token is paired with a duration of 4, the same as m_stunned, and is added at
                // the same index as that duration.
                enemy.m_effectTokens.Add(go);
                enemy.m_durationTokens.Add(4);
            }
        }

    }
}
