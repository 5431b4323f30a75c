/*
 * Static registry that the game fills through its Initialize methods and then reads through
 * getters. It holds room prefabs, enemy and boss objects, tiles, walls, colors, sprites, pickups,
 * effect tokens and partitions. Rooms are stored per tier in five slots. Within a tier they are
 * sorted into lists by their exact set of left, right, up and down entrances, so random selection
 * can merge every list that satisfies the required entrances. Tier getters turn a level into a
 * tier with one formula: 0 or less gives 0, 1–2 give 1, 3–4 give 2, 5–6 give 3, and higher levels
 * give 4. Each getter depends on its matching Initialize call having run first, and
 * InitializeBossRooms must follow InitializeRoomDictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;
using Assets.Scripts.Partitions;

public static class CustomDictionary
{
    public static bool isInitialized = false;

    #region rooms dictionaries

    /// <summary>
    /// One list per tier. Each holds the special rooms at fixed positions 0–9, then that tier's
    /// area rooms in input order, then, for tiers 1–4, one boss room. Positions in these lists are
    /// the indices that GetGlobalRoom and GetGlobalRoomIndex exchange.
    /// </summary>
    private static List<Room>[] m_globalRoomList = new List<Room>[5];

    /// <summary>
    /// Entrance-sorted lists, one slot per tier. The letters name the exact entrance set, so a room
    /// with only left and down entrances sits in m_roomsLD and in no other list.
    /// </summary>
    private static List<Room>[] m_roomsLRUD = new List<Room>[5];
    private static List<Room>[] m_roomsLRU = new List<Room>[5];
    private static List<Room>[] m_roomsLRD = new List<Room>[5];
    private static List<Room>[] m_roomsLUD = new List<Room>[5];
    private static List<Room>[] m_roomsRUD = new List<Room>[5];
    private static List<Room>[] m_roomsLR = new List<Room>[5];
    private static List<Room>[] m_roomsLU = new List<Room>[5];
    private static List<Room>[] m_roomsLD = new List<Room>[5];
    private static List<Room>[] m_roomsRU = new List<Room>[5];
    private static List<Room>[] m_roomsRD = new List<Room>[5];
    private static List<Room>[] m_roomsUD = new List<Room>[5];
    private static List<Room>[] m_roomsL = new List<Room>[5];
    private static List<Room>[] m_roomsR = new List<Room>[5];
    private static List<Room>[] m_roomsU = new List<Room>[5];
    private static List<Room>[] m_roomsD = new List<Room>[5];

    /// <summary>
    /// Single references to the special rooms; the same rooms are also placed in every built tier's
    /// global list.
    /// </summary>
    private static Room m_emptyRoom;
    private static Room m_nextStageRoom;
    private static Room m_shopRoom;
    private static Room m_mrBombRoom;
    private static Room m_mrOeilRoom;
    private static Room m_charonBottom;
    private static Room m_charonTuto;
    private static Room m_skeletonTutorial;
    private static Room m_passTutorial;
    /// <summary>
    /// Indexed by boss stage; entry i is also appended to tier i+1's global list.
    /// </summary>
    private static Room[] m_bossRooms;

    public static Room m_testRoom;


    /// <summary>
    /// rooms holds one array per tier, at most five, since the backing arrays have five slots. Each
    /// processed tier gets fresh lists, so calling again replaces its earlier contents. The
    /// special-room fields get the same values on every pass. If rooms is empty, nothing is stored,
    /// including those fields.
    /// </summary>
    public static void InitializeRoomDictionary(
        Room emptyRoom, 
        Room nextStageRoom, 
        Room shopRoom,
        Room mrBombRoom,
        Room mrOeilRoom,
        Room charonBottom,
        Room charonTuto,
        Room skeletonTutorial,
        Room passTutorial,
        Room[][] rooms,
        Room testRoom)
    {
        // Tier index of the area currently being sorted.
        int l = 0;
        foreach (Room[] roomsArea in rooms)
        {
            #region init lists
            m_globalRoomList[l] = new List<Room>();

            m_roomsLRUD[l] = new List<Room>();
            m_roomsLRU[l] = new List<Room>();
            m_roomsLRD[l] = new List<Room>();
            m_roomsLUD[l] = new List<Room>();
            m_roomsRUD[l] = new List<Room>();
            m_roomsLR[l] = new List<Room>();
            m_roomsLU[l] = new List<Room>();
            m_roomsLD[l] = new List<Room>();
            m_roomsRU[l] = new List<Room>();
            m_roomsRD[l] = new List<Room>();
            m_roomsUD[l] = new List<Room>();
            m_roomsL[l] = new List<Room>();
            m_roomsR[l] = new List<Room>();
            m_roomsU[l] = new List<Room>();
            m_roomsD[l] = new List<Room>();
            #endregion

            // The ten special rooms take global positions 0–9 in this order in every tier (empty
            // room 0, next stage 1, shop 2, through test room 9), so area rooms start at position
            // 10.
            m_globalRoomList[l].Add(emptyRoom);
            m_emptyRoom = emptyRoom;

            m_globalRoomList[l].Add(nextStageRoom);
            m_nextStageRoom = nextStageRoom;

            m_globalRoomList[l].Add(shopRoom);
            m_shopRoom = shopRoom;

            m_globalRoomList[l].Add(mrBombRoom);
            m_mrBombRoom = mrBombRoom;

            m_globalRoomList[l].Add(mrOeilRoom);
            m_mrOeilRoom = mrOeilRoom;

            m_globalRoomList[l].Add(charonBottom);
            m_charonBottom = charonBottom;

            m_globalRoomList[l].Add(charonTuto);
            m_charonTuto = charonTuto;

            m_globalRoomList[l].Add(skeletonTutorial);
            m_skeletonTutorial = skeletonTutorial;

            m_globalRoomList[l].Add(passTutorial);
            m_passTutorial = passTutorial;



            m_globalRoomList[l].Add(testRoom);
            m_testRoom = testRoom;



            foreach (Room room in roomsArea)
            {
                // Every area room gets a global position, even one with no entrance, which is
                // sorted into no entrance list.
                m_globalRoomList[l].Add(room);
                //-------------------SORTING-------------------

                int compt = 0;

                // Entrances form a 4-bit mask: left 1, right 2, up 4, down 8. Example: left and
                // down give 1 + 8 = 9, which is routed to m_roomsLD; all four entrances give 15.
                if (room.m_hasEntranceLeft)
                {
                    compt += 1;
                }
                if (room.m_hasEntranceRight)
                {
                    compt += 2;
                }
                if (room.m_hasEntranceUp)
                {
                    compt += 4;
                }
                if (room.m_hasEntranceDown)
                {
                    compt += 8;
                }

                // Each mask value from 1 to 15 maps to exactly one list. A value of 0 (no
                // entrance) falls to default, so the room stays only in the global list.
                switch (compt)
                {
                    case 1:

                        m_roomsL[l].Add(room);

                        break;


                    case 2:

                        m_roomsR[l].Add(room);

                        break;


                    case 3:

                        m_roomsLR[l].Add(room);

                        break;

                    case 4:

                        m_roomsU[l].Add(room);

                        break;


                    case 5:

                        m_roomsLU[l].Add(room);

                        break;


                    case 6:

                        m_roomsRU[l].Add(room);

                        break;


                    case 7:

                        m_roomsLRU[l].Add(room);

                        break;


                    case 8:

                        m_roomsD[l].Add(room);

                        break;


                    case 9:

                        m_roomsLD[l].Add(room);

                        break;


                    case 10:

                        m_roomsRD[l].Add(room);

                        break;


                    case 11:

                        m_roomsLRD[l].Add(room);

                        break;


                    case 12:

                        m_roomsUD[l].Add(room);

                        break;


                    case 13:

                        m_roomsLUD[l].Add(room);

                        break;


                    case 14:

                        m_roomsRUD[l].Add(room);

                        break;


                    case 15:

                        m_roomsLRUD[l].Add(room);

                        break;

                    default:

                        break;
                }

                //-------------------SORTING END-------------------
            }
            l++;
        }
    }

    /// <summary>
    /// Needs InitializeRoomDictionary to have created tiers 1–4 and needs at least four boss rooms.
    /// Entry i goes to the end of tier i+1's global list, after that tier's area rooms, and tier 0
    /// gets none. Calling this twice appends the bosses again.
    /// </summary>
    public static void InitializeBossRooms(Room[] bossRooms)
    {
        m_bossRooms = bossRooms;
        for (int i = 0; i < 4; i++)
        {
            m_globalRoomList[i+1].Add(bossRooms[i]);
        }
    } 


    #endregion

    #region enemies dictionary

    private static List<GameObject> m_enemies;
    private static List<GameObject> m_bosses;
    private static GameObject m_emptyEnemy;

    /// <summary>
    /// The array order defines the index that GetEnemyObject reads through its EEnemyType cast, so
    /// the array must follow the enum order.
    /// </summary>
    public static void InitializeEnemiesDictionary(GameObject[] enemies, GameObject emptyEnemy)
    {
        m_enemies = new List<GameObject>();
        foreach (GameObject enemy in enemies)
        {
            m_enemies.Add(enemy);
        }

        m_emptyEnemy = emptyEnemy;

    }

    /// <summary>
    /// GetBossObject reads at (int)EBossType - 1, so the first entry belongs to enum value 1.
    /// </summary>
    public static void InitializeBossDictionary(GameObject[] bosses)
    {
        m_bosses = new List<GameObject>();
        foreach (GameObject enemy in bosses)
        {
            m_bosses.Add(enemy);
        }
    }


    #endregion

    #region tiles and color dictionaries

    private static RuleTile[] m_groundTiles;
    private static RuleTile[] m_pitTiles;
    private static Tile[] m_denialWallTiles;
    private static Tile[] m_angerWallTiles;
    private static Tile[] m_bargainWallTiles;
    private static Tile[] m_depressionWallTiles;
    private static Tile[] m_acceptationWallTiles;
    private static GameObject m_nextStage;
    private static GameObject m_shop;
    private static GameObject m_mrBomb;
    private static GameObject m_mrOeil;
    private static GameObject m_charon;

    /// <summary>
    /// Both arrays are indexed by tier in GroundTile and PitTile, so each needs five entries.
    /// CustomGrid compares map tiles against them to set its node flags.
    /// </summary>
    public static void InitializeTilesDictionary(
        RuleTile[] ground,
        RuleTile[] pit)
    {
        m_groundTiles = ground;
        m_pitTiles = pit;
    }

    /// <summary>
    /// Each array is the whole wall tile set of one tier, picked by WallTiles: denial for tier 0
    /// through acceptation for tier 4.
    /// </summary>
    public static void InitializeWallsDictionary(
        Tile[] denial,
        Tile[] anger,
        Tile[] bargain,
        Tile[] depression,
        Tile[] acceptation)
    {
        m_denialWallTiles = denial;
        m_angerWallTiles = anger;
        m_bargainWallTiles = bargain;
        m_depressionWallTiles = depression;
        m_acceptationWallTiles = acceptation;
    }

    /// <summary>
    /// These are the objects returned by GetSpecialRoomObject for its five handled types.
    /// </summary>
    public static void InitializeSpecialRoomObjectsDictionary(GameObject nextStage, GameObject shop, GameObject mrBomb, GameObject mrOeil, GameObject charon)
    {
        m_shop = shop;
        m_nextStage = nextStage;
        m_mrBomb = mrBomb;
        m_mrOeil = mrOeil;
        m_charon = charon;
    }
    #endregion

    #region object dictionaries
    private static GameObject m_rockObject;
    private static GameObject m_mirrorObject;
    private static GameObject m_trapObject;
    private static GameObject m_spikeObject;
    private static GameObject m_appoloArrow;
    private static GameObject[] m_doorObject;
    private static GameObject[] m_pickups;
    /// <summary>
    /// Public, so callers can read slots directly; that skips the AutoSetPartitionPlot call made by
    /// GetPartition.
    /// </summary>
    public static Partition[] m_partitions;
    public static Dictionary<int, GameObject> m_effectTokens;
    private static GameObject m_spriteHolder;
    private static Sprite m_movement;
    private static Sprite m_music;
    private static Sprite m_mirror;
    private static Sprite m_interraction;
    private static Sprite m_wait;
    private static Color m_groundColor;
    private static Color m_pitColor;
    private static Color m_wallColor;
    private static Color m_rockColor;
    private static Color m_mirrorColor;
    private static Color m_doorColor;
    private static Color m_trapColor;
    private static Color m_spikeColor;

    /// <summary>
    /// objects needs at least five entries, in the order rock, mirror, trap, spike, arrow.
    /// doorObjects is indexed by tier in Door, so it needs five entries.
    /// </summary>
    public static void InitializeInstantiableObjectsDictionary(GameObject[] objects, GameObject[] doorObjects)
    {
        m_rockObject = objects[0];
        m_mirrorObject = objects[1];
        m_trapObject = objects[2];
        m_spikeObject = objects[3];
        m_appoloArrow = objects[4];
        m_doorObject = doorObjects;
    }

    /// <summary>
    /// Creates one shared instance per partition. The slot number is the index used by GetPartition
    /// and GetPartitionIndex, so reordering these lines changes every index already stored
    /// elsewhere.
    /// </summary>
    public static void InitializePartitionDictionary()
    {
        m_partitions = new Partition[10];
        m_partitions[0] = new DrapDeNyx();
        m_partitions[1] = new AmourPers();
        m_partitions[2] = new ErebeSeren();
        m_partitions[3] = new RockDetonnant();
        m_partitions[4] = new HerculeLam();
        m_partitions[5] = new AilesPegase();
        m_partitions[6] = new CresusMur();
        m_partitions[7] = new Gamme();
        m_partitions[8] = new FutUnTemps();
        m_partitions[9] = new Degrader();
    }

    public static void InitializeTutorialSprite(GameObject spriteHolder, Sprite movement, Sprite music, Sprite mirror, Sprite interraction, Sprite wait)
    {
        m_spriteHolder = spriteHolder;
        m_movement = movement;
        m_music = music;
        m_mirror = mirror;
        m_interraction = interraction;
        m_wait = wait;
    }

    /// <summary>
    /// Colors are read by position: ground 0, pit 1, wall 2, rock 3, mirror 4, door 5, trap 6,
    /// spike 7. At least eight entries are needed.
    /// </summary>
    public static void InitializeColorDictionary(Color[] colors)
    {
        m_groundColor = colors[0];
        m_pitColor = colors[1];
        m_wallColor = colors[2];
        m_rockColor = colors[3];
        m_mirrorColor = colors[4];
        m_doorColor = colors[5];
        m_trapColor = colors[6];
        m_spikeColor = colors[7];
    }

    public static void InitializePickupDictionary(GameObject[] pickups)
    {
        m_pickups = pickups;
    }

    #endregion

    /// <summary>
    /// Keys are array positions 0 to n-1, so a token is looked up by the index its prefab had in
    /// effects. A fresh dictionary replaces any earlier one.
    /// </summary>
    public static void InitializeEffectsDictionary(GameObject[] effects)
    {
        m_effectTokens = new Dictionary<int, GameObject>();
        int i = 0;
        foreach (GameObject effect in effects)
        {
            m_effectTokens.Add(i, effect);
            i++;
        }
    }

    #region getters

    /// <summary>
    /// Calls AutoSetPartitionPlot on the shared instance on every fetch, so every caller receives
    /// the same object, prepared again on each request.
    /// </summary>
    public static Partition GetPartition(int index)
    {
        m_partitions[index].AutoSetPartitionPlot();
        return m_partitions[index];
    }

    /// <summary>
    /// Linear search using ==. Returns the slot of the first match, or -1 when the partition is not
    /// one of the registered instances.
    /// </summary>
    public static int GetPartitionIndex(Partition partition)
    {
        for(int i = 0; i < m_partitions.Length; i++)
        {
            if(partition == m_partitions[i])
            {
                return i;
            }
        }
        return -1;
    }

    public static Room GetEmptyRoom()
    {
        return m_emptyRoom;
    }

    public static Room GetNextStageRoom()
    {
        return m_nextStageRoom;
    }

    public static Room GetShopRoom()
    {
        return m_shopRoom;
    }

    public static Room GetMrBombRoom()
    {
        return m_mrBombRoom;
    }

    public static Room GetMrOeilRoom()
    {
        return m_mrOeilRoom;
    }

    public static Room GetCharonBottomRoom()
    {
        return m_charonBottom;
    }

    public static Room GetCharonTutoRoom()
    {
        return m_charonTuto;
    }

    public static Room GetSkeletonTutorialRoom()
    {
        return m_skeletonTutorial;
    }

    public static Room GetPassTutorialRoom()
    {
        return m_passTutorial;
    }

    /// <summary>
    /// bossStage indexes the boss array directly, so stage 0 is the boss room that was appended to
    /// tier 1's global list.
    /// </summary>
    public static Room GetBossRoom(int bossStage)
    {
        return m_bossRooms[bossStage];
    }

     /// <summary>
     /// Each flag marks an entrance the room must have. The branches gather every list of the
     /// current tier whose entrance set contains all the requested ones, then pick one room
     /// uniformly, since Random.Range excludes its upper bound. Example: requesting left and up
     /// gathers LU, LRU, LUD and LRUD. With all four flags false, the first branch runs and only
     /// rooms with a down entrance qualify. If nothing is gathered, Range returns 0 and indexing
     /// the empty list throws.
     /// </summary>
     public static Room GetRandomRoomWithEntrances(
        bool hasEntranceLeft,
        bool hasEntranceRight,
        bool hasEntranceUp,
        bool hasEntranceDown)
    {
        List<Room> possibilities = new List<Room>();
        int result = -1;

        int l = GameManager.Instance.m_level;
        // Tier of the current level; for example, level 4 gives 2 and level 9 gives 4.
        int index = (l <= 0) ? 0 : (l < 3) ? 1 : (l < 5) ? 2 : (l < 7) ? 3 : 4;

        //L ----------------
        if (!hasEntranceLeft)
        {
            //R ----------------
            if (!hasEntranceRight)
            {
                //U ----------------
                if (!hasEntranceUp)
                {
                    // Left, right and up are not required, so every room with a down entrance
                    // qualifies, whether or not down was requested.
                    ConcatenateList(ref possibilities, m_roomsD[index]); 
                    ConcatenateList(ref possibilities, m_roomsLD[index]);
                    ConcatenateList(ref possibilities, m_roomsRD[index]);
                    ConcatenateList(ref possibilities, m_roomsUD[index]);    
                    ConcatenateList(ref possibilities, m_roomsLRD[index]);
                    ConcatenateList(ref possibilities, m_roomsLUD[index]);
                    ConcatenateList(ref possibilities, m_roomsRUD[index]);    
                    ConcatenateList(ref possibilities, m_roomsLRUD[index]); 

                    result = UnityEngine.Random.Range(0, possibilities.Count);
                    return possibilities[result];
                }
                //D ----------------
                if (!hasEntranceDown)
                {
                    // Up is required and down is not, so every room with an up entrance qualifies.
                    ConcatenateList(ref possibilities, m_roomsU[index]);
                    ConcatenateList(ref possibilities, m_roomsLU[index]);
                    ConcatenateList(ref possibilities, m_roomsRU[index]);
                    ConcatenateList(ref possibilities, m_roomsUD[index]);
                    ConcatenateList(ref possibilities, m_roomsLRU[index]);
                    ConcatenateList(ref possibilities, m_roomsLUD[index]);
                    ConcatenateList(ref possibilities, m_roomsRUD[index]);
                    ConcatenateList(ref possibilities, m_roomsLRUD[index]);

                    result = UnityEngine.Random.Range(0, possibilities.Count);
                    return possibilities[result];
                }
                // Reached only when up and down are both required and left and right are not.
                ConcatenateList(ref possibilities, m_roomsUD[index]);
                ConcatenateList(ref possibilities, m_roomsLUD[index]);
                ConcatenateList(ref possibilities, m_roomsRUD[index]);
                ConcatenateList(ref possibilities, m_roomsLRUD[index]);

                result = UnityEngine.Random.Range(0, possibilities.Count);
                return possibilities[result];
            }
            //U ----------------
            if (!hasEntranceUp)
            {
                //D ----------------
                if (!hasEntranceDown)
                {
                    // Only right is required, so every list containing R is merged.
                    ConcatenateList(ref possibilities, m_roomsR[index]);
                    ConcatenateList(ref possibilities, m_roomsLR[index]);
                    ConcatenateList(ref possibilities, m_roomsRU[index]);
                    ConcatenateList(ref possibilities, m_roomsRD[index]);
                    ConcatenateList(ref possibilities, m_roomsLRU[index]);
                    ConcatenateList(ref possibilities, m_roomsLRD[index]);
                    ConcatenateList(ref possibilities, m_roomsRUD[index]);
                    ConcatenateList(ref possibilities, m_roomsLRUD[index]);


                    result = UnityEngine.Random.Range(0, possibilities.Count);
                    return possibilities[result];
                }
                else
                {
                    ConcatenateList(ref possibilities, m_roomsRD[index]);
                    ConcatenateList(ref possibilities, m_roomsLRD[index]);
                    ConcatenateList(ref possibilities, m_roomsRUD[index]);
                    ConcatenateList(ref possibilities, m_roomsLRUD[index]);

                    result = UnityEngine.Random.Range(0, possibilities.Count);
                    return possibilities[result];
                }
            }
            //D ----------------
            if (!hasEntranceDown)
            {
                ConcatenateList(ref possibilities, m_roomsRU[index]);
                ConcatenateList(ref possibilities, m_roomsLRU[index]);
                ConcatenateList(ref possibilities, m_roomsRUD[index]);
                ConcatenateList(ref possibilities, m_roomsLRUD[index]);

                result = UnityEngine.Random.Range(0, possibilities.Count);
                return possibilities[result];
            }
            ConcatenateList(ref possibilities, m_roomsRUD[index]);
            ConcatenateList(ref possibilities, m_roomsLRUD[index]);

            result = UnityEngine.Random.Range(0, possibilities.Count);
            return possibilities[result];
        }
        //R ----------------
        if (!hasEntranceRight)
        {
            //U ----------------
            if (!hasEntranceUp)
            {
                //D ----------------
                if (!hasEntranceDown)
                {
                    // Only left is required, so every list containing L is merged.
                    ConcatenateList(ref possibilities, m_roomsL[index]);
                    ConcatenateList(ref possibilities, m_roomsLR[index]);
                    ConcatenateList(ref possibilities, m_roomsLU[index]);
                    ConcatenateList(ref possibilities, m_roomsLD[index]);
                    ConcatenateList(ref possibilities, m_roomsLRU[index]);
                    ConcatenateList(ref possibilities, m_roomsLRD[index]);
                    ConcatenateList(ref possibilities, m_roomsLUD[index]);
                    ConcatenateList(ref possibilities, m_roomsLRUD[index]);

                    result = UnityEngine.Random.Range(0, possibilities.Count);
                    return possibilities[result];
                }
                ConcatenateList(ref possibilities, m_roomsLD[index]);
                ConcatenateList(ref possibilities, m_roomsLRD[index]);
                ConcatenateList(ref possibilities, m_roomsLUD[index]);
                ConcatenateList(ref possibilities, m_roomsLRUD[index]);

                result = UnityEngine.Random.Range(0, possibilities.Count);
                return possibilities[result];
            }
            //D ----------------
            if (!hasEntranceDown)
            {
                ConcatenateList(ref possibilities, m_roomsLU[index]);
                ConcatenateList(ref possibilities, m_roomsLRU[index]);
                ConcatenateList(ref possibilities, m_roomsLUD[index]);
                ConcatenateList(ref possibilities, m_roomsLRUD[index]);

                result = UnityEngine.Random.Range(0, possibilities.Count);
                return possibilities[result];
            }
            ConcatenateList(ref possibilities, m_roomsLUD[index]);
            ConcatenateList(ref possibilities, m_roomsLRUD[index]);

            result = UnityEngine.Random.Range(0, possibilities.Count);
            return possibilities[result];
        }
        //U ----------------
        if (!hasEntranceUp)
        {
            //D ----------------
            if (!hasEntranceDown)
            {
                ConcatenateList(ref possibilities, m_roomsLR[index]);
                ConcatenateList(ref possibilities, m_roomsLRU[index]);
                ConcatenateList(ref possibilities, m_roomsLRD[index]);
                ConcatenateList(ref possibilities, m_roomsLRUD[index]);

                result = UnityEngine.Random.Range(0, possibilities.Count);
                return possibilities[result];
            }
            ConcatenateList(ref possibilities, m_roomsLRD[index]);
            ConcatenateList(ref possibilities, m_roomsLRUD[index]);

            result = UnityEngine.Random.Range(0, possibilities.Count);
            return possibilities[result];
        }
        //D ----------------
        if (!hasEntranceDown)
        {
            ConcatenateList(ref possibilities, m_roomsLRU[index]);
            ConcatenateList(ref possibilities, m_roomsLRUD[index]);

            result = UnityEngine.Random.Range(0, possibilities.Count);
            return possibilities[result];
        }
        ConcatenateList(ref possibilities, m_roomsLRUD[index]);

        result = UnityEngine.Random.Range(0, possibilities.Count);
        return possibilities[result];
    }

    /// <summary>
    /// index is a position in the current tier's global list, as returned by GetGlobalRoomIndex.
    /// Positions 0–9 name the same special rooms in every tier, while higher positions differ by
    /// tier.
    /// </summary>
    public static Room GetGlobalRoom(int index)
    {
        int l = GameManager.Instance.m_level;
        int i = (l <= 0) ? 0 : (l < 3) ? 1 : (l < 5) ? 2 : (l < 7) ? 3 : 4;
        return m_globalRoomList[i][index];
    }

    /// <summary>
    /// Returns the first position holding room in the current tier's list, or -1. A room registered
    /// only under another tier is not found.
    /// </summary>
    public static int GetGlobalRoomIndex(Room room)
    {
        int l = GameManager.Instance.m_level;
        int j = (l <= 0) ? 0 : (l < 3) ? 1 : (l < 5) ? 2 : (l < 7) ? 3 : 4;
        for (int i = 0; i < m_globalRoomList[j].Count; i++)
        {
            if (m_globalRoomList[j][i] == room)
            {
                return i;
            }
        }
        return -1;
    }


    /// <summary>
    /// Appends every item of listB to the end of listA in order, changing listA in place.
    /// </summary>
    private static void ConcatenateList<T>(ref List<T> listA, List<T> listB)
    {
        foreach (T info in listB)
        {
            listA.Add(info);
        }
    }

    /// <summary>
    /// Takes the level as an argument instead of reading GameManager; for example, level 2 maps to
    /// tier 1.
    /// </summary>
    public static RuleTile GroundTile(int level)
    {
        int i = (level <= 0) ? 0 : (level < 3) ? 1 : (level < 5) ? 2 : (level < 7) ? 3 : 4;
        return m_groundTiles[i];
    }

    public static RuleTile PitTile(int level)
    {
        int i = (level <= 0) ? 0 : (level < 3) ? 1 : (level < 5) ? 2 : (level < 7) ? 3 : 4;
        return m_pitTiles[i];
    }

    /// <summary>
    /// The tier is always 0–4, so one of the five named cases is taken.
    /// </summary>
    public static Tile[] WallTiles(int level)
    {
        int i = (level <= 0) ? 0 : (level < 3) ? 1 : (level < 5) ? 2 : (level < 7) ? 3 : 4;
        switch (i)
        {
            case 0:
                return m_denialWallTiles;

            case 1:
                return m_angerWallTiles;

            case 2:
                return m_bargainWallTiles;

            case 3:
                return m_depressionWallTiles;

            case 4:
                return m_acceptationWallTiles;

            default:
                return null;
        }
    }

    /// <summary>
    /// Returns null for any type other than the five checked here.
    /// </summary>
    public static GameObject GetSpecialRoomObject(ESpecialRoomType specialRoomType)
    {
        if(specialRoomType == ESpecialRoomType.NextStage)
        {
            return m_nextStage;
        }
        if (specialRoomType == ESpecialRoomType.Shop)
        {
            return m_shop;
        }
        if (specialRoomType == ESpecialRoomType.MrBomb)
        {
            return m_mrBomb;
        }
        if (specialRoomType == ESpecialRoomType.MrEye)
        {
            return m_mrOeil;
        }
        if (specialRoomType == ESpecialRoomType.Charon)
        {
            return m_charon;
        }
        return null;
    }

    public static GameObject Rock()
    {
        return m_rockObject;
    }

    public static GameObject Mirror()
    {
        return m_mirrorObject;
    }

    /// <summary>
    /// One door prefab per tier, using the same level mapping as the tiles.
    /// </summary>
    public static GameObject Door(int level)
    {
        int i = (level <= 0) ? 0 : (level < 3) ? 1 : (level < 5) ? 2 : (level < 7) ? 3 : 4;
        return m_doorObject[i];
    }

    public static GameObject Trap()
    {
        return m_trapObject;
    }

    public static GameObject Spike()
    {
        return m_spikeObject;
    }

    public static GameObject AppoloArrow()
    {
        return m_appoloArrow;
    }

    /// <summary>
    /// Depends on the enemies array following EEnemyType order.
    /// </summary>
    public static GameObject GetEnemyObject(EEnemyType enemyType)
    {
        return m_enemies[(int)enemyType];
    }

    public static GameObject GetEmptyEnemy()
    {
        return m_emptyEnemy;
    }

    /// <summary>
    /// EBossType value 1 maps to list index 0; values below 1 fall outside the list.
    /// </summary>
    public static GameObject GetBossObject(EBossType bossType)
    {
        return m_bosses[(int)bossType - 1];
    }

    /// <summary>
    /// Returns the internal list itself, so changes made by a caller affect later GetEnemyObject
    /// lookups.
    /// </summary>
    public static List<GameObject> GetEnemies()
    {
        return m_enemies;
    }

    public static GameObject GetPickup(int index)
    {
        return m_pickups[index];
    }

    public static GameObject GetSpriteHolder()
    {
        return m_spriteHolder;
    }

    public static Sprite GetMovementSprite()
    {
        return m_movement;
    }

    public static Sprite GetMusicSprite()
    {
        return m_music;
    }

    public static Sprite GetMirrorSprite()
    {
        return m_mirror;
    }

    public static Sprite GetInterractionSprite()
    {
        return m_interraction;
    }

    public static Sprite GetWaitSprite()
    {
        return m_wait;
    }

    public static Color GetGroundColor()
    {
        return m_groundColor;
    }

    public static Color GetPitColor()
    {
        return m_pitColor;
    }

    public static Color GetWallColor()
    {
        return m_wallColor;
    }

    public static Color GetRockColor()
    {
        return m_rockColor;
    }

    public static Color GetMirrorColor()
    {
        return m_mirrorColor;
    }

    public static Color GetDoorColor()
    {
        return m_doorColor;
    }

    public static Color GetTrapColor()
    {
        return m_trapColor;
    }

    public static Color GetSpikeColor()
    {
        return m_spikeColor;
    }
    #endregion
}
