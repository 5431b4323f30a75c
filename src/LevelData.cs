/*
 * Snapshot of the current level's layout, taken from GameManager when constructed, in a form
 * JsonUtility can serialize. Each room gets one slot in each per-room array, in the order
 * m_levelRooms enumerates them, and its two coordinates go into the paired arrays at 2i and 2i+1.
 */
using UnityEngine;
using System;

[Serializable]
public class LevelData
{
    public int m_level;

    public int[] m_originRoomPosition;
    public int[] m_levelSize;

    /// <summary>
    /// Pairs per room: room i has x at 2i and y at 2i+1, so the third room uses indices 4 and 5.
    /// </summary>
    public int[] m_roomCoordinates;
    public int[] m_roomLevelCoordinates;
    public bool[] m_hasEntranceLeft;
    public bool[] m_hasEntranceRight;
    public bool[] m_hasEntranceUp;
    public bool[] m_hasEntranceDown;
    /// <summary>
    /// The CustomDictionary global index of each room's m_room.
    /// </summary>
    public int[] m_roomDictionaryIndex;
    /// <summary>
    /// Each room's m_alreadyCleared flag.
    /// </summary>
    public bool[] m_roomCLeared;

    public LevelData()
    {
        GameManager gm = GameManager.Instance;

        m_level = GameManager.Instance.m_level;
        m_originRoomPosition = new int[2];
        m_levelSize = new int[2];


        m_roomCoordinates = new int[gm.m_levelRooms.Count*2];
        m_roomLevelCoordinates = new int[gm.m_levelRooms.Count*2];
        m_hasEntranceLeft = new bool[gm.m_levelRooms.Count];
        m_hasEntranceRight = new bool[gm.m_levelRooms.Count];
        m_hasEntranceUp = new bool[gm.m_levelRooms.Count];
        m_hasEntranceDown = new bool[gm.m_levelRooms.Count];
        m_roomDictionaryIndex = new int[gm.m_levelRooms.Count];
        m_roomCLeared = new bool[gm.m_levelRooms.Count];

        m_originRoomPosition[0] = gm.m_roomOrigin.x;
        m_originRoomPosition[1] = gm.m_roomOrigin.y;

        m_levelSize[0] = gm.m_levelSize.x;
        m_levelSize[1] = gm.m_levelSize.y;

        // longArrayIndex steps by 2 for the paired arrays and arrayIndex by 1 for the single
        // arrays, so both point at the same room on every pass.
        int longArrayIndex = 0;
        int arrayIndex = 0;

        foreach (InstantiatedRoom instantiatedRoom in gm.m_levelRooms.Values)
        {
            m_roomCoordinates[longArrayIndex] = instantiatedRoom.m_coordinate.x;
            m_roomCoordinates[longArrayIndex + 1] = instantiatedRoom.m_coordinate.y;

            Vector2Int levelCoordinate = gm.GetRoomLevelCoordinate(instantiatedRoom);

            m_roomLevelCoordinates[longArrayIndex] = levelCoordinate.x;
            m_roomLevelCoordinates[longArrayIndex + 1] = levelCoordinate.y;

            m_hasEntranceLeft[arrayIndex] = instantiatedRoom.m_hasEntranceLeft;
            m_hasEntranceRight[arrayIndex] = instantiatedRoom.m_hasEntranceRight;
            m_hasEntranceUp[arrayIndex] = instantiatedRoom.m_hasEntranceUp;
            m_hasEntranceDown[arrayIndex] = instantiatedRoom.m_hasEntranceDown;
            m_roomDictionaryIndex[arrayIndex] = CustomDictionary.GetGlobalRoomIndex(instantiatedRoom.m_room);
            m_roomCLeared[arrayIndex] = instantiatedRoom.m_alreadyCleared;
            longArrayIndex += 2;
            arrayIndex += 1;
        }
    }
}
