/*
 * Keeps a single dialogue manager that survives scene loads and reads a JSON text asset into a
 * DialogueContainer when Start runs. Callers then look up a dialogue by id, or an option inside a
 * dialogue. isReady turns true only after the parse succeeds, so callers can check it before
 * calling the lookups.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DialogueManager : MonoBehaviour
{
    /// <summary>Singleton
    public static DialogueManager Instance;

    private Canvas m_canvas;

    /// <summary>JSON with text data
    public TextAsset dialogues;

    /// <summary>Dialogue container for json
    public DialogueContainer dialogueContainer;
    public bool isReady = false;


    private void Awake()
    {
        // The first instance claims the static slot and is kept across scene loads. Any later copy
        // destroys its own GameObject.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
    
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        if (dialogues != null)
        {
            try
            {
                dialogueContainer = JsonUtility.FromJson<DialogueContainer>(dialogues.ToString());
                // This is set only after FromJson returns. On a parse exception or a missing asset
                // it stays false.
                isReady = true;
            }
            catch (Exception ex)
            {
                Debug.LogError("Erreur lors du chargement du JSON : " + ex.Message);
            }
        }
        else
        {
            Debug.LogWarning("Le fichier JSON est nul.");
        }

    }


	public Dialogue GetDialogue(int dialogueID)
	{
        // Matches on the id field. If no dialogue has that id, the result is the default value of
        // Find rather than an exception.
        return dialogueContainer.dialogues.Find(dialogue => dialogue.id == dialogueID);
	}

    public Option GetOption(int optionID, int dialogueID)
	{
        // The dialogueID must exist, because its options are read straight from the returned
        // dialogue.
        Dialogue dialogue = GetDialogue(dialogueID);
        return dialogue.options.Find(option => option.id == optionID);
    }
}
