/*
 * UI for one partition: a note box that shows the partition's directions as rotated note images,
 * and an optional jauge whose fill shows how far the cooldown has recharged. Each plot registers
 * itself with GameManager and the HUD on Start and starts hidden. Partition.AutoSetPartitionPlot
 * finds it by m_name and calls SetPartition, which shows the parent and draws one step line per
 * delay unit, then calls InstantiateNotes. After that, Partition drives RefreshJauge, PlotNotes
 * and CleanNotes as the player plays.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class partitionPlot : MonoBehaviour
{
    private Partition partition;

    public HUD hud;
    public GameObject boiteANotes;
    public GameObject jauge;

    public string m_name;

    /// <summary>
    /// Horizontal and vertical bounds of the note box in local units; the vertical range is split
    /// into four pitch rows.
    /// </summary>
    private float xGauche = -250f;
    private float xDroite = 300f;
    private float yAigu = 70f;
    private float yGrave = -95f;

    /// <summary>
    /// Holds note objects in the same order as the partition's notes, so PlotNotes can index them
    /// by the number of notes played.
    /// </summary>
    List<GameObject> notesObjects = new List<GameObject>(); //les GameObjects qui réprésente les note du joueurs

    public virtual void Start()
    {
        // The parent stays hidden until a partition is bound through SetPartition.
        transform.parent.gameObject.SetActive(false);
        boiteANotes.SetActive(false);
        GameManager.Instance.m_partitionsPlot.Add(this);
        
        hud.partitionPlots.Add(this);
    }

    public void SetPartition(Partition partition)
    {
        this.partition = partition;
        transform.parent.gameObject.SetActive(true);
        AddStepsToJauge();
    }

    private void AddStepsToJauge()
    {
        if (jauge == null)
        {
            return;
        }
        // Step lines are drawn inside the jauge's first child.
        GameObject containerJauge = jauge.transform.GetChild(0).gameObject;

        RectTransform rectT = containerJauge.GetComponent<RectTransform>();
        float taille_x = rectT.rect.width;
        float taille_y = rectT.rect.height;

        int delay = partition.GetDelay();
        // Integer step height; for example, a height of 100 with a delay of 3 gives 33, so lines
        // fall at y = -67, -34 and -1.
        int increment = (int)(taille_y / delay);

        for(int i = 1; i <= delay; i++)
        {
            float y = i * increment - taille_y;

            // Crée un nouveau GameObject pour la ligne
            GameObject lineObj = new GameObject("Line");
            lineObj.transform.SetParent(containerJauge.transform);

            // Ajoute le composant LineRenderer
            LineRenderer lineRenderer = lineObj.AddComponent<LineRenderer>();

            // Définit les points de départ et d'arrivée
            lineRenderer.positionCount = 2;
            Vector3 startPoint = new Vector3(-taille_x / 2, y, 0);
            Vector3 endPoint = new Vector3(taille_x / 2, y, 0);
            // Endpoints span the container's width and are converted to world space, since
            // LineRenderer uses world positions by default.
            startPoint = containerJauge.transform.TransformPoint(startPoint);
            endPoint = containerJauge.transform.TransformPoint(endPoint);
            lineRenderer.SetPosition(0, startPoint);
            lineRenderer.SetPosition(1, endPoint);

            // Définit les couleurs et la largeur de la ligne
            lineRenderer.startWidth = 10f;
            lineRenderer.endWidth = 10f;
            Color color = Color.black;
            lineRenderer.startColor = color;
            lineRenderer.endColor = color;

            lineObj.AddComponent<CanvasRenderer>();
            Transform t = lineObj.transform;
            int index = t.GetSiblingIndex();
            t.SetSiblingIndex(index + 1);
        }
    }

    public void RefreshJauge()
    {
        if (jauge == null)
        {
            return;
        }
        Image image = jauge.GetComponent<Image>();
        Debug.Log("Current delay : " + partition.GetCurrentDelay());
        Debug.Log("Delay : " + partition.GetDelay());
        // Fill is the recharged fraction, 1 - current / delay: with a delay of 2 and a current
        // delay of 1 the jauge is half full, and a current delay of 0 fills it.
        image.fillAmount = 1 - ((float)partition.GetCurrentDelay() / partition.GetDelay());
    }

    public void InstantiateNotes(List<EDirection> notes)
    {
        Debug.Log("Mais pourquoi ?");
        // Notes are spread evenly across the box; for example, 3 notes give a spacing of 550 / 3,
        // about 183.3.
        float increment = (xDroite - xGauche) / notes.Count;
        int index = 0;
        foreach (EDirection note in notes)
        {
            GameObject noteObject = Instantiate(GameManager.Instance.note_prefab, boiteANotes.transform);
            notesObjects.Add(noteObject);

            // Row height is 165 / 3 = 55, so Down sits at -40, Up at 15 and Right at 70, while any
            // other direction, such as Left, stays on the bottom row at -95.
            float y_axis = (yAigu - yGrave) / 3;
            float y = yGrave;
            switch (note)
            {
                case EDirection.Down:
                    y += y_axis;
                    break;
                case EDirection.Right:
                    y += y_axis * 3;
                    break;
                case EDirection.Up:
                    y += y_axis * 2;
                    break;
            }

            float x = 0;

            noteObject.transform.rotation = GameManager.DirectionToRotation(note);
            // A box with negative x scale is mirrored, so its notes are turned 180 degrees and
            // laid out from the right edge instead.
            if (boiteANotes.transform.localScale.x < 0)
            {
                noteObject.transform.Rotate(Vector3.forward, 180);
                x += xDroite - increment * index + 600;
            }
            else {
                // Plots without a jauge shift their notes 50 units to the right.
                if (jauge == null)
                {
                    x += 50;
                }
                x += xGauche + increment * index - 675;
            }
            noteObject.transform.Rotate(Vector3.forward, 90);
            // The computed offset is added to the box's own local position.
            noteObject.transform.localPosition = boiteANotes.transform.localPosition + new Vector3(x, y, 0);

            index++;
        }
    }
    //rend la partition visible
    public void Plot()
    {
        if(boiteANotes != null)
            boiteANotes.SetActive(true);
    }
    //rend la partitions invisible
    public void UnPlot()
    {
        if(boiteANotes != null)
            boiteANotes.SetActive(false);
        CleanNotes();
    }

    //marque la ieme note. Sert à marquer les notes que le joueurs a jouées
    private void MarkIemeNote(int indice)
    {
        Image image = notesObjects[indice].GetComponent<Image>();
        if (image != null)
        {
            image.color = Color.gray;
        }
    }
    public void PlotNotes(int nbeNotesJouees)
    {
        // Greys the first nbeNotesJouees notes without resetting any others, which is why
        // Partition calls CleanNotes before replotting after a wrong note.
        for (int i = 0; i < nbeNotesJouees; i++)
        {
            MarkIemeNote(i);
        }
    }
    //nettoie
    public void CleanNotes()
    {
        // Restores white on every note; note objects without an Image are skipped.
        foreach (GameObject note in notesObjects)
        {
            Image image = note.GetComponent<Image>();
            if (image != null)
            {
                image.color = Color.white;
            }
        }
    }
}
