/*
 * Serializable wrapper that holds a list of Dialogue entries.
 */
using System.Collections.Generic;

[System.Serializable]
public class DialogueContainer
{
    public List<Dialogue> dialogues;
}
