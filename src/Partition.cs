using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A melody of notes; once played it needs m_delay recharges before it can fire again.
/// </summary>
public class Partition
{
    public List<EDirection> m_notes;
    private int m_delay;
    private int m_currentDelay;

    protected partitionPlot m_plot;

    private int m_playedNotes;

    public string name = "None";

    public Partition(List<EDirection> notes, int delay, string name)
    {
        m_notes = notes;
        m_delay = delay;
        this.name = name;
    }

    public Partition()
    {
    }

    public int GetDelay()
    {
        return m_delay;
    }

    public int GetCurrentDelay()
    {
        return m_currentDelay;
    }

    public void SetCurrentDelay(int cdelay)
    {
        m_currentDelay = cdelay;
        m_plot.RefreshJauge();
    }

    //doit lié la partition avec la partitionPlot à laquelle elle est associé
    public void AutoSetPartitionPlot()
    {
        foreach (partitionPlot pP in GameManager.Instance.m_partitionsPlot)
        {
            if (pP.m_name == name)
            {
                m_plot = pP;
                pP.SetPartition(this);
                m_plot.InstantiateNotes(m_notes);
                return;
            }
        }
        // Each partition needs a plot with the same m_name, or this throws.
        throw (new System.Exception("Pas de partitionPlot pour le nom " + name));
    }

    //rend true si on a gagné, false si on a raté
    public bool ComparePartition(EDirection notePlayed)
    {
        // Throws if m_notes is empty, since index 0 does not exist.
        if (notePlayed == m_notes.ElementAt(m_playedNotes))
        {
            m_playedNotes += 1;
            // m_playedNotes is not reset on success; Activate resets it only if the melody is
            // charged.
            if (m_playedNotes == m_notes.Count)
            {
                return true;
            }
        }
        else
        {
            m_plot.CleanNotes();
            // A wrong note that is also the first note counts as the start of a new try, so the
            // count becomes 1 and not 0.
            if (notePlayed == m_notes.ElementAt(0))
            {
                m_playedNotes = 1;
            }
            else
            {
                m_playedNotes = 0;
            }
        }
        m_plot.PlotNotes(m_playedNotes);
        return false;
    }

    //c'est FULL call quand le joueur joue la bonne partition
    public void Activate()
    {
        // Only fires when fully charged; otherwise the completed count stays as it was.
        if (m_currentDelay == 0)
        {
            m_currentDelay = m_delay;
            PartUpdate();
            m_plot.RefreshJauge();
            m_playedNotes = 0;
        }
    }

    public virtual void PartUpdate()
    {
    }

    /// <summary>
    /// One step of recharge, never going below 0.
    /// </summary>
    public void ReloadOne()
    {
        if (m_currentDelay > 0)
        {
            m_currentDelay -= 1;
            m_plot.RefreshJauge();
        }
    }

    //c'est call à chaque salle clean
    public void SetFullLoad()
    {
        m_currentDelay = 0;
        m_plot.RefreshJauge();
    }

    //déboite la partition sue l'UI
    public void Plot()
    {
        m_plot.enabled = true;
    }

    //maj l'ui en enlevant toutes les marques de notes
    internal void CleanNotes()
    {
        m_playedNotes = 0;
        m_plot.CleanNotes();
    }

    public virtual void ApplyEffect()
    {
    }

    public partitionPlot GetPartitionPlot()
    {
        return m_plot;
    }
}
