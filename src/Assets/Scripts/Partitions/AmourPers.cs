/*
 * Partition built from Up, Down, Up, Down, the value 4 and its name. PartUpdate adds one life to
 * the player's stats, refreshes the HUD life display, and then shows effect token 1 at 1.25 units
 * above the player.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Partitions
{
    public class AmourPers : Partition
    {
        public AmourPers() : base(new List<EDirection> { EDirection.Up, EDirection.Down, EDirection.Up, EDirection.Down }, 4, "AmourPers")
        {
        }

        public override void PartUpdate()
        {
            GameManager gM = GameManager.Instance;
            // Life is capped at 3: a life of 2 becomes 3, while 3 or more stays as it is. The HUD
            // is refreshed in both cases.
            if (gM.m_playerStats.GetLife() < 3)
            {
                gM.m_playerStats.SetLife(gM.m_playerStats.GetLife() + 1);
            }
            gM.m_hud.UpLife(gM.m_playerStats.GetLife());
            ApplyEffect();
        }

        public override void ApplyEffect()
        {
            GameObject go = GameObject.Instantiate<GameObject>(CustomDictionary.m_effectTokens[1], GameManager.Instance.m_player.transform);
            go.transform.SetParent(GameManager.Instance.m_player.transform);
            go.transform.localPosition = new Vector3(0, 1.25f, 0);
        }
    }
}
