/*
 * Heads-up display that shows lives as three full and three empty heart images and the obole count
 * as text. It forwards partition display calls to the partitionPlot instances, which add
 * themselves to partitionPlots in their own Start.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;

public class HUD : MonoBehaviour
{
    public Image vie1;
    public Image vie2;
    public Image vie3;

    public Image vieVide1;
    public Image vieVide2;
    public Image vieVide3;

    public TextMeshProUGUI m_nbOboles;

    public MiniMap miniMap;
    public FullMap fullMap;

    public UIDialogue uiDialogue;

    internal List<partitionPlot> partitionPlots = new List<partitionPlot>();

    void Start()
    {
        vie1.enabled = true;
        vie2.enabled = true;
        vie3.enabled = true;

        vieVide1.enabled = false;
        vieVide2.enabled = false;
        vieVide3.enabled = false;
    }
    //met a jour les vies dans le hud
    public void UpLife(int nbLife)
    {
        // For n lives, full hearts 1 to n are shown and empty hearts fill the remaining slots up
        // to 3; for example, 1 shows vie1 plus vieVide2 and vieVide3. Values outside 0 to 3 leave
        // the display unchanged.
        switch (nbLife)
        {
            case 3 :
                vie1.enabled = true;
                vie2.enabled = true;
                vie3.enabled = true;

                vieVide1.enabled = false;
                vieVide2.enabled = false;
                vieVide3.enabled = false;
                break;
            case 2:
                vie1.enabled = true;
                vie2.enabled = true;
                vie3.enabled = false;

                vieVide1.enabled = false;
                vieVide2.enabled = false;
                vieVide3.enabled = true;
                break;
            case 1:
                vie1.enabled = true;
                vie2.enabled = false;
                vie3.enabled = false;

                vieVide1.enabled = false;
                vieVide2.enabled = true;
                vieVide3.enabled = true;
                break;
            case 0:
                vie1.enabled = false;
                vie2.enabled = false;
                vie3.enabled = false;

                vieVide1.enabled = true;
                vieVide2.enabled = true;
                vieVide3.enabled = true;
                break;
            default:
                break;
        }
    }

    //met a jour les oboles
    public void UpOboles(int nbObole)
    {
        m_nbOboles.text = nbObole.ToString();
    }

    //met a jour les notes
    public void UpPartition(Partition part)
    {
        // Delegates to Partition.Plot, which enables the partitionPlot component linked to that
        // partition.
        part.Plot();
    }

    //met a jour la jauge
    public void UpJauge(int i)
    {
        // i indexes partitionPlots in registration order, which is the order in which their Start
        // methods ran.
        partitionPlots[i].RefreshJauge();
    }

    public void ActivateNotes()
    {
        foreach(partitionPlot x in partitionPlots)
        {
            x.Plot();
        }
    }

    public void GetOutOfMusicScreen()
    {
        foreach(partitionPlot x in partitionPlots)
        {
            // UnPlot hides each note box and also resets every note's colour to white.
            x.UnPlot();
        }
    }

    //met à jour tous les element du hud
    public void UpEverything(int nbLife, int nbObole)
    {
        // Refreshes hearts and obole count together from the given totals.
        UpLife(nbLife);
        UpOboles(nbObole);
    }

}
