/// <summary>
/// A BombeAPied that never moves: ActMove always returns false.
/// </summary>
public class Bombe : BombeAPied
{


    public override bool ActMove()
    {
        return false;
    }
}
