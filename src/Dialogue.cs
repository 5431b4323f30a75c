/*
 * Serializable dialogue entry holding an id, text lines and options.
 */
using System.Collections.Generic;

[System.Serializable]
public class Dialogue
{
    public int id;

    public string [] texts;

    public List<Option> options;
}
