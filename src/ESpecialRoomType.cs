/// <summary>
/// Special room kinds, with None as the default zero value.
/// </summary>
public enum ESpecialRoomType
{
    None,
    NextStage,
    Shop,
    MrBomb,
    MrEye,
    MrCrane,
    Charon
}
