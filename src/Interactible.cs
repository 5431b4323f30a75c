/// <summary>
/// Declares one method, Act, that takes nothing and returns nothing.
/// </summary>
public interface Interactible
{
    void Act();
}
