using UnityEngine;

namespace Assets.Scripts.Partitions
{
    /// <summary>
    /// Spell: makes the player invisible and sets the animator's "Invis" flag.
    /// </summary>
    public class DrapDeNyx : Partition
    {
        public override void PartUpdate()
        {
            
            GameManager.Instance.m_player.m_isInvisible = true;
            ApplyEffect();
        }

        public override void ApplyEffect()
        {
            GameManager.Instance.m_player.GetComponent<Animator>().SetBool("Invis", true);
        }
    }
}
