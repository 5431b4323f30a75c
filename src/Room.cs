/*
 * Editor-made room asset whose layout texture gives its size and entrances, plus enemy and boss
 * placement data, with enemy types and locations in parallel arrays.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Room", menuName = "ScriptableObjects/Room")]
[System.Serializable]
public class Room : ScriptableObject
{
    #region Variables
    public Texture2D m_layout;
    [HideInInspector] public Vector2Int m_roomSize = new Vector2Int(2,2);

    [HideInInspector] public bool m_hasEntranceLeft;
    [HideInInspector] public bool m_hasEntranceRight;
    [HideInInspector] public bool m_hasEntranceUp;
    [HideInInspector] public bool m_hasEntranceDown;

    [HideInInspector] public int m_enemiesCount;
    [HideInInspector] public EEnemyType[] m_enemiesType = new EEnemyType[0];
    [HideInInspector] public Vector2Int[] m_enemiesLocation = new Vector2Int[0];

    public ESpecialRoomType m_specialRoomType;

    [HideInInspector] public EBossType m_boss;
    [HideInInspector] public Vector2Int m_bossLocation;
    #endregion

    #region Function
    /// <summary>
    /// Unity calls this when the asset changes in the editor, so size and entrances are recomputed
    /// from the texture each time; GetPixel counts rows from the bottom, which makes row 0 the Down
    /// edge.
    /// </summary>
    void OnValidate()
    {
        m_roomSize = new Vector2Int(m_layout.width, m_layout.height);

        // An entrance is a pure red pixel at the middle of an edge; Up and Right read the last row
        // and column.
        m_hasEntranceDown = (m_layout.GetPixel(m_roomSize.x / 2, 0) == Color.red);
        m_hasEntranceUp = (m_layout.GetPixel(m_roomSize.x / 2, m_roomSize.y - 1) == Color.red);
        m_hasEntranceLeft = (m_layout.GetPixel(0, m_roomSize.y / 2) == Color.red);
        m_hasEntranceRight = (m_layout.GetPixel(m_roomSize.x - 1, m_roomSize.y / 2) == Color.red);
    }

    /// <summary>
    /// Resizes both enemy arrays to the new count, keeping entries by index. A slot past the stored
    /// locations becomes a Skeleton at (0,0), its type set in that same branch; going from 2 to 4
    /// keeps slots 0 and 1 and fills 2 and 3 that way, and a smaller count truncates.
    /// </summary>
    public void UpdateEnemisCount(int newEnemiesCount)
    {
        m_enemiesCount = newEnemiesCount;

        EEnemyType[] newEnemiesType = new EEnemyType[m_enemiesCount];
        Vector2Int[] newEnemiesLocation = new Vector2Int[m_enemiesCount];
        for(int i = 0; i < m_enemiesCount; ++i)
        {
            if(i < m_enemiesType.Length)
            {
                newEnemiesType[i] = m_enemiesType[i];
            }
            if(i < m_enemiesLocation.Length)
            {
                newEnemiesLocation[i] = m_enemiesLocation[i];
            }
            else
            {
                newEnemiesType[i] = EEnemyType.Skeleton;
                newEnemiesLocation[i] = Vector2Int.zero;
            }
        }

        m_enemiesType = newEnemiesType;
        m_enemiesLocation = newEnemiesLocation;
    }

    #endregion
}
