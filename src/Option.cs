/// <summary>
/// Serializable option holding an id, a text and a nextDialogueId value.
/// </summary>
[System.Serializable]
public class Option
{
    public int id;
    public string text;
    public int nextDialogueId;
}
