/*
 * Trapdoor trap. It goes from Normal to Activated when the given node matches its own node, then
 * advances one state per UpdatePiege call: Rumbling, then Open, which triggers a fall attack, then
 * Normal again. Its sprites are chosen by level.
 */
using UnityEngine;

public class Trappe : Piege
{
    public Sprite[] m_inactive;
    public Sprite[] m_open;

    public ETrapeState state;

    protected override void Start()
    {
        base.Start();
        m_spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void Activate()
    {
        state = ETrapeState.Activated;
    }

    public void isOnTrappe(Node node)
    {
        if (state == ETrapeState.Normal)
        {
            if (node.m_position == m_currentNode.m_position)
            {
                Activate();
            }
        }
    }

    public override void UpdatePiege()
    {
        int level = GameManager.Instance.m_level;

        // mettre le bon sprite suivant le niveau
        int levelIndex = level <= 0 ? 0 : level < 3 ? 1 : level < 5 ? 2 : level < 7 ? 3 : 4;

        // In a cleared room the trap is reset to Normal and drawn inactive, whatever its state.
        if (GameManager.Instance.m_currentRoom.m_alreadyCleared && m_spriteRenderer != null)
        {
            // mettre le bon sprite pour le niveau
            state = ETrapeState.Normal;
            m_spriteRenderer.sprite = m_inactive[levelIndex];
        }
        else
        {
            // Counting from activation, the trap opens on the second update and closes on the
            // third.
            switch (state)
            {
                case ETrapeState.Activated:
                    state = ETrapeState.Rumbling;
                    break;

                case ETrapeState.Rumbling:
                    Open();
                    break;

                case ETrapeState.Open:
                    state = ETrapeState.Normal;
                    m_spriteRenderer.sprite = m_inactive[levelIndex];
                    break;
                default:
                    break;
            }
        }
    }

    public void Open()
    {
        int level = GameManager.Instance.m_level;

        // mettre le bon sprite suivant le niveau
        int levelIndex = level <= 0 ? 0 : level < 3 ? 1 : level < 5 ? 2 : level < 7 ? 3 : 4;


        state = ETrapeState.Open;
        m_spriteRenderer.sprite = m_open[levelIndex];
        // Trigger passes EAttackType.Chute to the base Piege trigger.
        Trigger();
    }

    public void Trigger()
    {
        Trigger(EAttackType.Chute);
    }
}
