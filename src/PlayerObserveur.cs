/// <summary>
/// Declares one method, RefreshObs, that takes nothing and returns nothing.
/// </summary>
public interface PlayerObserveur
{
    void RefreshObs();

}
