/// <summary>
/// Four orientation values; HautBas is the first and default value.
/// </summary>
public enum EOrientation
{
    HautBas,
    CoinHautDroit,
    DroiteGauche,
    CoinHautGauche,
}
