/*
 * Builds the room map for the current level, filling a caller-owned dictionary from grid cell to
 * InstantiatedRoom, setting the start cell through a ref and returning the map size in cells. The
 * tutorial and even nonzero levels get fixed column layouts. Other levels grow a random cluster of
 * open cells from the centre of a square bool grid, mark special rooms on cells touching the
 * cluster on one side, give every other open cell a random room whose entrances match its
 * neighbours, and then shift all keys so the cluster's bounding box starts at (0,0). Special rooms
 * must be placed before InstantiateLevel, which skips cells already in the dictionary, and
 * TrimLevel must run last because it rekeys everything.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class LevelGenerator
{
    #region Functions
    //Function to return la room d'origine 
    public static Vector2Int GenerateLevel(int levelSize, ref Vector2Int roomOrigin, ref Dictionary<Vector2Int, InstantiatedRoom> levelRooms)
    {
        // Level -1 is the tutorial and every even level from 2 up is a boss stage; their origin
        // and size are fixed to match the keys their builders add, such as the tutorial spawn at
        // (0,4) in a 1x5 column.
        int currentLevel = GameManager.Instance.m_level;
        if(currentLevel == -1)
        {
            SpawnTutorial(ref levelRooms);
            roomOrigin = new Vector2Int(0, 4);
            return new Vector2Int(1, 5);
        }
        else if(currentLevel != 0 && currentLevel % 2 == 0)
        {
            GenerateBossStage(ref levelRooms);
            roomOrigin = new Vector2Int(0, 1);
            return new Vector2Int(1, 2);
        }

        // Cells are indexed [x, y] and y grows downward, which is why Up means y - 1 and world
        // positions later negate y.
        bool[,] level = new bool[levelSize, levelSize];

        // Frontier of closed cells next to the cluster; a cell bordering several open cells is
        // listed once per such neighbour, so it is drawn more often.
        List<Vector3Int> openedRoom = new List<Vector3Int>();

        level[levelSize / 2, levelSize / 2] = true;

        OpenRoom(level, new Vector3Int(levelSize / 2, levelSize / 2), levelSize, ref openedRoom);
        // The centre counts as the first room, so after levelSize - 1 passes exactly levelSize
        // cells are open, for example 9 rooms on an 81-cell grid when levelSize is 9.
        for (int i = 1; i < levelSize; ++i)
        {
            //On a un nombre de case constant. 
            //Le poid des cases va faire que certains couloir seront plus long. 

            Vector3Int randomOpenedCase = openedRoom[Random.Range(0, openedRoom.Count)];

            // Every copy of the drawn cell leaves the frontier, so each pass opens a new cell.
            openedRoom.RemoveAll(room => room == randomOpenedCase);

            level[randomOpenedCase.x, randomOpenedCase.y] = true;

            // Newly exposed neighbours join the frontier, and cells already in it gain one more
            // copy.
            OpenRoom(level, randomOpenedCase, levelSize, ref openedRoom);
        }

        // Special rooms mark their cells open, which gives the adjoining ordinary room an entrance
        // facing them when InstantiateLevel runs.
        InstantiateSpecialRooms(levelSize, ref level, ref levelRooms);

        InstantiateLevel(level, levelSize, ref levelRooms);

        return TrimLevel(level, levelSize, ref roomOrigin, ref levelRooms);
    }

    /// <summary>
    /// Collects the closed cells whose summed neighbour values equal a single EDirection value,
    /// keyed to that direction, then places the next-stage room, the shop and at most one zone
    /// room, each using up candidates.
    /// </summary>
    private static void InstantiateSpecialRooms(int levelSize, ref bool[,] level, ref Dictionary<Vector2Int, InstantiatedRoom> levelRooms)
    {
        Dictionary<Vector2Int, EDirection> possibleRoom = new Dictionary<Vector2Int, EDirection> ();
        for(int y = 0; y < levelSize; y++)
        {
            for (int x = 0; x < levelSize; x++)
            {
                if(!level[x,y])
                {
                    // Each open neighbour adds its direction's value; a cell is kept only when the
                    // total equals one direction, which the four checks below test independently.
                    int possibleDirection = 0;
                    possibleDirection += (x - 1 >= 0 && level[x - 1, y]) ? (int)EDirection.Left : 0;
                    possibleDirection += (x + 1 < levelSize && level[x + 1, y]) ? (int)EDirection.Right : 0;
                    possibleDirection += (y - 1 >= 0 && level[x, y - 1]) ? (int)EDirection.Up : 0;
                    possibleDirection += (y + 1 < levelSize && level[x, y + 1]) ? (int)EDirection.Down : 0;


                    if(possibleDirection == (int)EDirection.Left)
                    {
                        possibleRoom.Add(new Vector2Int(x, y), EDirection.Left);
                    }
                    if (possibleDirection == (int)EDirection.Right)
                    {
                        possibleRoom.Add(new Vector2Int(x, y), EDirection.Right);
                    }
                    if (possibleDirection == (int)EDirection.Up)
                    {
                        possibleRoom.Add(new Vector2Int(x, y), EDirection.Up);
                    }
                    if (possibleDirection == (int)EDirection.Down)
                    {
                        possibleRoom.Add(new Vector2Int(x, y), EDirection.Down);
                    }
                }
            }
        }

        // The next-stage room goes first so that it gets the farthest candidate before any random
        // placement can take it.
        InstantiateNextStage(levelSize, ref possibleRoom, ref level, ref levelRooms);

        InstantiateSpecialRoom(CustomDictionary.GetShopRoom(), levelSize, ref possibleRoom, ref level, ref levelRooms);

        int currentZone = GameManager.Instance.m_level;
        // Zone bands: 0 or less is 0, 1-2 is 1, 3-4 is 2, 5-6 is 3, 7 and up is 4. Only level 0
        // and odd levels get here, so level 1 adds the MrBomb room and level 5 the MrOeil room.
        int zone = currentZone <= 0 ? 0 : currentZone < 3 ? 1 : currentZone < 5 ? 2 : currentZone < 7 ? 3 : 4;

        if (zone == 1)
        {
            InstantiateSpecialRoom(CustomDictionary.GetMrBombRoom(), levelSize, ref possibleRoom, ref level, ref levelRooms);

        }

        if (zone == 3)
        {
            InstantiateSpecialRoom(CustomDictionary.GetMrOeilRoom(), levelSize, ref possibleRoom, ref level, ref levelRooms);
        }


    }

    /// <summary>
    /// Rooms are assigned in row-major order to open cells not yet in the dictionary; a non-null
    /// CustomDictionary.m_testRoom replaces every random pick.
    /// </summary>
    private static void InstantiateLevel(bool[,] level, int levelSize, ref Dictionary<Vector2Int, InstantiatedRoom> levelRooms)
    {
        Vector3Int mapOrigin = new Vector3Int(levelSize / 2, levelSize / 2);
        for (int y = 0; y < levelSize; ++y)
        {
            for (int x = 0; x < levelSize; ++x)
            {
                if (level[x, y] && !levelRooms.ContainsKey(new Vector2Int(x,y)))
                {
                    bool hasLeft = x - 1 >= 0 && level[x - 1, y];
                    bool hasRight = x + 1 < levelSize && level[x + 1, y];
                    bool hasUp = y - 1 >= 0 && level[x, y - 1];
                    bool hasDown = y + 1 < levelSize && level[x, y + 1];

                    Room choosenRoom = CustomDictionary.GetRandomRoomWithEntrances(hasLeft, hasRight, hasUp, hasDown);

                    if(CustomDictionary.m_testRoom != null)
                    {
                        choosenRoom = CustomDictionary.m_testRoom;
                    }

                    // World offset is (cell - centre) * layout size with y negated. Example:
                    // centre (2,2), cell (3,1) and a 10x10 layout give (1,-1)*(10,10) = (10,-10),
                    // flipped to (10,10).
                    Vector3Int layoutSize = new Vector3Int(choosenRoom.m_layout.width, choosenRoom.m_layout.height);
                    Vector3Int roomPosition = (new Vector3Int(x, y) - mapOrigin) * layoutSize;
                    roomPosition.y *= -1;

                    // With a non-zero layout size only the centre cell maps to zero; it gets the
                    // empty room while keeping the entrances computed for it.
                    if (roomPosition == Vector3Int.zero)
                    {
                        levelRooms.Add(new Vector2Int(x, y), new InstantiatedRoom(hasLeft, hasRight, hasUp, hasDown, roomPosition, CustomDictionary.GetEmptyRoom()));
                    }
                    else
                    {
                        levelRooms.Add(new Vector2Int(x,y), new InstantiatedRoom(hasLeft, hasRight, hasUp, hasDown, roomPosition, choosenRoom));

                    } 

                    
                }
            }
        }
    }

    /// <summary>
    /// Finds the bounding box of open cells and subtracts its minimum corner from every key.
    /// Example: levelSize 9, open x 2..6 and y 3..5 give origin (4-2, 4-3) = (2,1) and size (5,3).
    /// World positions stored in the rooms stay unchanged.
    /// </summary>
    private static Vector2Int TrimLevel(bool[,] level, int levelSize, ref Vector2Int newRoomOrigin, ref Dictionary<Vector2Int, InstantiatedRoom> levelRooms)
    {
  
        Vector2Int oldMapOrigin = new Vector2Int(levelSize / 2, levelSize / 2);


        int xMin = levelSize, yMin = levelSize, xMax = 0, yMax = 0;

        for (int y = 0; y < levelSize; y++)
        {
            for (int x = 0; x < levelSize; x++)
            {
                if (level[x, y])
                {
                    xMin = x < xMin ? x : xMin;
                    yMin = y < yMin ? y : yMin;
                    xMax = x > xMax ? x : xMax;
                    yMax = y > yMax ? y : yMax;
                }
            }
        }

        newRoomOrigin = new Vector2Int(oldMapOrigin.x - xMin, oldMapOrigin.y - yMin);


        // Keys are rebuilt in a second dictionary because changing a dictionary while enumerating
        // its Keys throws; the caller's dictionary is then cleared and refilled, not replaced.
        Dictionary<Vector2Int, InstantiatedRoom> newLevelRooms = new Dictionary<Vector2Int, InstantiatedRoom>();

        foreach (Vector2Int roomLocation in levelRooms.Keys)
        {
            Vector2Int newRoomLocation = new Vector2Int(roomLocation.x - xMin, roomLocation.y - yMin);
            InstantiatedRoom instantiatedRoom = levelRooms[roomLocation];
            newLevelRooms.Add(newRoomLocation, instantiatedRoom);
        }
        levelRooms.Clear();
        foreach (Vector2Int roomLocation in newLevelRooms.Keys)
        {
            levelRooms.Add(roomLocation, newLevelRooms[roomLocation]);
        }
        
        return new Vector2Int(xMax - xMin + 1, yMax - yMin + 1);
    }

    /// <summary>
    /// Adds each in-bounds, still closed orthogonal neighbour to the frontier without checking for
    /// copies.
    /// </summary>
    private static void OpenRoom(bool[,] level, Vector3Int coordinate, int levelSize, ref List<Vector3Int> openedRoom)
    {
        if (coordinate.x - 1 >= 0 && !level[coordinate.x -1, coordinate.y])
        {
            openedRoom.Add(new Vector3Int(coordinate.x - 1, coordinate.y));
        }
        if (coordinate.x + 1 < levelSize && !level[coordinate.x + 1, coordinate.y])
        {
            openedRoom.Add(new Vector3Int(coordinate.x + 1, coordinate.y));
        }
        if (coordinate.y - 1 >= 0 && !level[coordinate.x, coordinate.y - 1])
        {
            openedRoom.Add(new Vector3Int(coordinate.x, coordinate.y - 1));
        }
        if (coordinate.y + 1 < levelSize && !level[coordinate.x, coordinate.y + 1])
        {
            openedRoom.Add(new Vector3Int(coordinate.x, coordinate.y + 1));
        }
    }

    /// <summary>
    /// Chooses the candidate farthest from the grid centre by Euclidean distance; the strict
    /// comparison keeps the first one enumerated on ties.
    /// </summary>
    private static void InstantiateNextStage(int levelSize, ref Dictionary<Vector2Int, EDirection> possibleRoom, ref bool[,] level, ref Dictionary<Vector2Int, InstantiatedRoom> levelRooms)
    {

        Vector3Int mapOrigin = new Vector3Int(levelSize / 2, levelSize / 2);

        if (possibleRoom.Count == 0)
        {
            Debug.LogError("No possible space to spawn next stage room");
        }
        Vector2Int roomToSpawn = Vector2Int.zero;
        float distance = float.MinValue;


        foreach (Vector2Int possibility in possibleRoom.Keys)
        {
            float posdistance = Vector2Int.Distance((Vector2Int)mapOrigin, possibility);

            if (posdistance > distance)
            {
                distance = posdistance;
                roomToSpawn = possibility;
            }
        }


        EDirection direction = possibleRoom[roomToSpawn];

        Room room = CustomDictionary.GetNextStageRoom();

        Vector3Int layoutSize = new Vector3Int(room.m_layout.width, room.m_layout.height);
        Vector3Int roomPosition = (new Vector3Int(roomToSpawn.x, roomToSpawn.y) - mapOrigin) * layoutSize;
        roomPosition.y *= -1;

        // Removing the cell and its four neighbours from the candidates keeps later special rooms
        // from being placed next to this one.
        level[roomToSpawn.x, roomToSpawn.y] = true;
        levelRooms.Add(roomToSpawn, new InstantiatedRoom(direction == EDirection.Left, direction == EDirection.Right, direction == EDirection.Up, direction == EDirection.Down, roomPosition, room));
        possibleRoom.Remove(roomToSpawn);
        possibleRoom.Remove(new Vector2Int(roomToSpawn.x + 1, roomToSpawn.y));
        possibleRoom.Remove(new Vector2Int(roomToSpawn.x - 1, roomToSpawn.y));
        possibleRoom.Remove(new Vector2Int(roomToSpawn.x, roomToSpawn.y + 1));
        possibleRoom.Remove(new Vector2Int(roomToSpawn.x, roomToSpawn.y - 1));
    }
    /// <summary>
    /// Same placement as InstantiateNextStage but with a uniformly random candidate; the integer
    /// Random.Range excludes its upper bound, so index stays below Count.
    /// </summary>
    private static void InstantiateSpecialRoom(Room room,int levelSize, ref Dictionary<Vector2Int, EDirection> possibleRoom, ref bool[,] level, ref Dictionary<Vector2Int, InstantiatedRoom> levelRooms)
    {

        Vector3Int mapOrigin = new Vector3Int(levelSize / 2, levelSize / 2);

        if (possibleRoom.Count == 0)
        {
            Debug.LogError("No possible space to spawn shop room");
        }
        int index = Random.Range(0, possibleRoom.Count);
        Vector2Int roomToSpawn = possibleRoom.Keys.ElementAt(index);


        EDirection direction = possibleRoom[roomToSpawn];

        Vector3Int layoutSize = new Vector3Int(room.m_layout.width, room.m_layout.height);
        Vector3Int roomPosition = (new Vector3Int(roomToSpawn.x, roomToSpawn.y) - mapOrigin) * layoutSize;
        roomPosition.y *= -1;

        level[roomToSpawn.x, roomToSpawn.y] = true;
        levelRooms.Add(roomToSpawn, new InstantiatedRoom(direction == EDirection.Left, direction == EDirection.Right, direction == EDirection.Up, direction == EDirection.Down, roomPosition, room));
        possibleRoom.Remove(roomToSpawn);
        possibleRoom.Remove(new Vector2Int(roomToSpawn.x + 1, roomToSpawn.y));
        possibleRoom.Remove(new Vector2Int(roomToSpawn.x - 1, roomToSpawn.y));
        possibleRoom.Remove(new Vector2Int(roomToSpawn.x, roomToSpawn.y + 1));
        possibleRoom.Remove(new Vector2Int(roomToSpawn.x, roomToSpawn.y - 1));
    }
    private static void GenerateBossStage(ref Dictionary<Vector2Int, InstantiatedRoom> levelRooms)
    {
        // Levels 2, 4, 6 and 8 give boss zones 0, 1, 2 and 3.
        int zone = (GameManager.Instance.m_level - 2) / 2;
        Room bossRoom = CustomDictionary.GetBossRoom(zone);

        Vector3Int layoutSize = new Vector3Int(bossRoom.m_layout.width, bossRoom.m_layout.height);

        // Zone 3 gets a lone boss room with no entrances; the others open upward into a Charon
        // room one layout height above, at key (0,0).
        if(zone == 3)
        {
            InstantiatedRoom instancedBossRoom = new InstantiatedRoom(false, false, false, false, Vector3Int.zero, bossRoom);

            levelRooms.Add(new Vector2Int(0, 1), instancedBossRoom);
        }
        else
        {
            InstantiatedRoom instancedBossRoom = new InstantiatedRoom(false, false, true, false, Vector3Int.zero, bossRoom);
            levelRooms.Add(new Vector2Int(0, 1), instancedBossRoom);

            InstantiatedRoom instancedCharonRoom = new InstantiatedRoom(false, false, false, true, new Vector3Int(0, 1, 0) * layoutSize, CustomDictionary.GetCharonBottomRoom());
            levelRooms.Add(new Vector2Int(0, 0), instancedCharonRoom);
        }

    }

    /// <summary>
    /// Stacks five rooms one layout height apart, from the spawn at key (0,4) and world zero up to
    /// the Charon room at key (0,0); the end rooms have one entrance and the middle ones both Up
    /// and Down.
    /// </summary>
    private static void SpawnTutorial(ref Dictionary<Vector2Int, InstantiatedRoom> levelRooms)
    {
        Room spawnRoom = CustomDictionary.GetEmptyRoom();
        Vector3Int layoutSize = new Vector3Int(spawnRoom.m_layout.width, spawnRoom.m_layout.height);

        InstantiatedRoom spawn = new InstantiatedRoom(false, false, true, false, Vector3Int.zero, spawnRoom);
        InstantiatedRoom skeleton = new InstantiatedRoom(false, false, true, true, new Vector3Int(0, 1, 0) * layoutSize, CustomDictionary.GetSkeletonTutorialRoom()); 
        InstantiatedRoom piege = new InstantiatedRoom(false, false, true, true, new Vector3Int(0, 2, 0) * layoutSize, CustomDictionary.GetPassTutorialRoom());
        InstantiatedRoom boss = new InstantiatedRoom(false, false, true, true, new Vector3Int(0, 3, 0) * layoutSize, CustomDictionary.GetEmptyRoom());

        // The boss room is the empty room plus one enemy spawned at world zero and added to its
        // enemy list.
        GameObject enemy = GameObject.Instantiate(CustomDictionary.GetEmptyEnemy(), Vector3.zero, Quaternion.identity);
        boss.m_enemiesObjects.Add(enemy.GetComponent<Enemy>());

        InstantiatedRoom charon = new InstantiatedRoom(false, false, false, true, new Vector3Int(0, 4, 0) * layoutSize, CustomDictionary.GetCharonTutoRoom());
        levelRooms.Add(new Vector2Int(0, 4), spawn);
        levelRooms.Add(new Vector2Int(0, 3), skeleton);
        levelRooms.Add(new Vector2Int(0, 2), piege);
        levelRooms.Add(new Vector2Int(0, 1), boss);
        levelRooms.Add(new Vector2Int(0, 0), charon);

        // The hint sprites use fixed world coordinates that do not follow layoutSize.
        GameObject move = GameObject.Instantiate(CustomDictionary.GetSpriteHolder(), Vector3.zero, Quaternion.identity);
        move.GetComponent<SpriteRenderer>().sprite = CustomDictionary.GetMovementSprite();

        GameObject wait = GameObject.Instantiate(CustomDictionary.GetSpriteHolder(), new Vector3(0, 35.2f, 0), Quaternion.identity);
        wait.GetComponent<SpriteRenderer>().sprite = CustomDictionary.GetWaitSprite();

        GameObject music = GameObject.Instantiate(CustomDictionary.GetSpriteHolder(), new Vector3(0, 52.8f, 0), Quaternion.identity);
        music.GetComponent<SpriteRenderer>().sprite = CustomDictionary.GetMusicSprite();

        GameObject interactor = GameObject.Instantiate(CustomDictionary.GetSpriteHolder(), new Vector3(0, 70.4f, 0), Quaternion.identity);
        interactor.GetComponent<SpriteRenderer>().sprite = CustomDictionary.GetInterractionSprite();
    }
    #endregion
}
