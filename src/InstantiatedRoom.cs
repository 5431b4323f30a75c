/*
 * Turns a Room's layout texture and enemy data into live tiles, objects and enemies on the shared
 * tilemap, and removes them again when the player leaves. The constructor reads the texture once
 * into per-cell flag arrays, and Instantiate later draws from those arrays: ground and pits, then
 * walls, doors, enemies, the pickup and any special-room object. Doors, enemies, traps and spawned
 * objects are tracked in lists so that DeInstantiate can destroy them and RemoveEnnemy can detect
 * when the room is cleared. Clearing opens every door and may spawn a pickup.
 * RegisterNewRockAndMirrorPosition writes moved rocks and mirrors back into the flags, so the next
 * Instantiate places them where they were left.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class InstantiatedRoom
{
    /// <summary>
    /// Source data for this room: layout texture, size, enemies, boss and special type.
    /// </summary>
    public Room m_room;
    /// <summary>
    /// Set in the constructor for rooms with no enemies and no boss, or by RemoveEnnemy when the
    /// last enemy dies; when true, SpawnEnemies spawns nothing.
    /// </summary>
    public bool m_alreadyCleared;
    /// <summary>
    /// Tilemap cell of the room's centre; every tile, object, door and enemy position is offset
    /// from it.
    /// </summary>
    public Vector3Int m_coordinate;
    private Vector2Int m_roomSize;

    /// <summary>
    /// Each entrance flag makes BuildDoors create one door leading to the neighbouring room in that
    /// direction.
    /// </summary>
    public bool m_hasEntranceLeft;
    public bool m_hasEntranceRight;
    public bool m_hasEntranceUp;
    public bool m_hasEntranceDown;

    /// <summary>
    /// Per-cell flags stored row-major as x + y * width, with row 0 at the top of the room. Rock,
    /// mirror, trap and spike cells are also marked as ground.
    /// </summary>
    private bool[] m_ground;
    private bool[] m_pit;
    private bool[] m_wall;
    private bool[] m_rock;
    private bool[] m_mirror;
    private bool[] m_trap;
    private bool[] m_spike;

    /// <summary>
    /// Taken from the Room without copying. Types and locations pair up by index, so the location
    /// array must be at least as long as the type array.
    /// </summary>
    private EEnemyType[] m_enemiesType;
    private Vector2Int[] m_enemiesLocation;

    /// <summary>
    /// Everything in this list is destroyed by DeInstantiate: rocks, mirrors, traps, spikes, doors
    /// and the special-room object.
    /// </summary>
    public List<GameObject> m_instantiatedObjects;
    /// <summary>
    /// Live enemies of the current visit. When this list becomes empty in RemoveEnnemy, the room
    /// counts as cleared.
    /// </summary>
    public List<Enemy> m_enemiesObjects;
    /// <summary>
    /// Piege components of the spawned traps and spikes.
    /// </summary>
    public List<Piege> m_piegesObjects = new List<Piege>();

    /// <summary>
    /// Rebuilt on every BuildDoors call and opened together once the room is clear.
    /// </summary>
    private List<Door> m_doors;
    /// <summary>
    /// Pickup spawned on clearing. It is only hidden and shown between visits, never destroyed
    /// here, so it stays in the room.
    /// </summary>
    public GameObject m_pickup;

    /// <summary>
    /// Reads the layout into flags through BuildTabs. m_roomSize must be set before that call,
    /// because BuildTabs sizes its arrays from it.
    /// </summary>
    public InstantiatedRoom(bool hasEntranceLeft, bool hasEntranceRight, bool hasEntranceUp, bool hasEntranceDown, Vector3Int coordinate, Room room)
    {
        m_room = room;
        m_coordinate = coordinate;
        m_roomSize = new Vector2Int(room.m_roomSize.x, room.m_roomSize.y);
        m_hasEntranceLeft = hasEntranceLeft;
        m_hasEntranceRight = hasEntranceRight;
        m_hasEntranceUp = hasEntranceUp;
        m_hasEntranceDown = hasEntranceDown;

        BuildTabs();
        m_enemiesType = room.m_enemiesType;
        m_enemiesLocation = room.m_enemiesLocation;

        m_instantiatedObjects = new List<GameObject>();
        m_enemiesObjects = new List<Enemy>();
        // A room with no regular enemies and no boss starts cleared, so its doors open right away
        // on the first visit.
        m_alreadyCleared = m_enemiesType.Length == 0 && room.m_boss == EBossType.None;
    }

    /// <summary>
    /// Draws the room centred on m_coordinate. Grid cell (x, y) maps to tile (-halfWidth + x,
    /// halfHeight - y), so row 0 is the top row. Example with width 9 and height 7: halfWidth 4 and
    /// halfHeight 3, so cell (0,0) lands at offset (-4, 3) and cell (8,6) at (4, -3).
    /// </summary>
    public void Instantiate(Vector2Int levelCoordinate)
    {
        int level = GameManager.Instance.m_level;
        int halfWidth = m_roomSize.x / 2;
        int halfHeight = m_roomSize.y / 2;
        // Half of m_nodeSize. It is added to CellToWorld results so that objects sit offset from
        // the cell's corner.
        float nodeSize = GameManager.Instance.m_nodeSize / 2f;

        for (int x = 0; x < m_roomSize.x; x++)
        {
            for (int y = 0; y < m_roomSize.y; y++)
            {
                var tilePosition = new Vector3Int(-halfWidth + x, halfHeight - y) + m_coordinate;
                // Rock, mirror, trap and spike cells are also ground, so they get a ground tile
                // under their object. The else-if chain places at most one object per cell.
                if (m_ground[x + y * m_roomSize.x])
                {
                    GameManager.Instance.m_tilemap.SetTile(tilePosition, CustomDictionary.GroundTile(level));
                    if (m_rock[x + y * m_roomSize.x])
                    {
                        Vector3 spawnPosition = GameManager.Instance.m_tilemap.CellToWorld(tilePosition) + new Vector3(nodeSize, nodeSize);
                        m_instantiatedObjects.Add(Object.Instantiate(CustomDictionary.Rock(), spawnPosition, Quaternion.identity));
                    }
                    else if (m_mirror[x + y * m_roomSize.x])
                    {
                        Vector3 spawnPosition = GameManager.Instance.m_tilemap.CellToWorld(tilePosition) + new Vector3(nodeSize, nodeSize);
                        m_instantiatedObjects.Add(Object.Instantiate(CustomDictionary.Mirror(), spawnPosition, Quaternion.identity));
                    }
                    else if (m_trap[x + y * m_roomSize.x])
                    {
                        Vector3 spawnPosition = GameManager.Instance.m_tilemap.CellToWorld(tilePosition) + new Vector3(nodeSize, nodeSize);
                        GameObject trap = Object.Instantiate(CustomDictionary.Trap(), spawnPosition, Quaternion.identity);
                        // Traps and spikes are recorded twice: in m_piegesObjects for their Piege
                        // component, and in m_instantiatedObjects for destruction.
                        m_piegesObjects.Add(trap.GetComponent<Piege>());
                        m_instantiatedObjects.Add(trap);
                    }
                    else if (m_spike[x + y * m_roomSize.x])
                    {
                        Vector3 spawnPosition = GameManager.Instance.m_tilemap.CellToWorld(tilePosition) + new Vector3(nodeSize, nodeSize);
                        GameObject spike = Object.Instantiate(CustomDictionary.Spike(), spawnPosition, Quaternion.identity);
                        m_instantiatedObjects.Add(spike);
                        m_piegesObjects.Add(spike.GetComponent<Piege>());
                    }
                }
                else if (m_pit[x + y * m_roomSize.x])
                {
                    GameManager.Instance.m_tilemap.SetTile(tilePosition, CustomDictionary.PitTile(level));
                }
            }
        }

        BuildWalls();
        BuildDoors(levelCoordinate);
        // SpawnEnemies must run before the door check below, because that check decides from
        // m_enemiesObjects whether the doors start open.
        SpawnEnemies();
        // A pickup left from an earlier visit is shown again rather than spawned anew.
        if (m_pickup)
        {
            m_pickup.SetActive(true);
        }
        var specialRoomObjectPrefab = CustomDictionary.GetSpecialRoomObject(m_room.m_specialRoomType);
        // The special-room object is placed at the room's centre cell, with the same half-node
        // offset as the other objects.
        Vector3 pos = GameManager.Instance.m_tilemap.CellToWorld(m_coordinate) + new Vector3(nodeSize, nodeSize);

        if (specialRoomObjectPrefab)
        {
            m_instantiatedObjects.Add(Object.Instantiate(specialRoomObjectPrefab, pos, Quaternion.identity));
        }
        // True for rooms that are already cleared as well as rooms that spawned nothing. Otherwise
        // the doors stay as the prefab left them until RemoveEnnemy opens them.
        if (m_enemiesObjects.Count == 0)
        {
            foreach (Door door in m_doors)
            {
                door.OpenDoor();
            }
        }
    }

    /// <summary>
    /// Destroys every tracked object and enemy, hides the pickup and clears every tile in the room
    /// rectangle, walls included. The flag arrays are kept, so Instantiate can rebuild the room
    /// later.
    /// </summary>
    public void DeInstantiate()
    {
        foreach (GameObject obj in m_instantiatedObjects)
        {
            Object.Destroy(obj);
        }
        foreach (Enemy obj in m_enemiesObjects)
        {
            Object.Destroy(obj.gameObject);
        }
        // The lists are emptied after destruction so that the next Instantiate starts from empty
        // lists.
        m_instantiatedObjects.Clear();
        m_enemiesObjects.Clear();
        if (m_pickup)
        {
            m_pickup.SetActive(false);
        }
        int halfWidth = m_roomSize.x / 2;
        int halfHeight = m_roomSize.y / 2;

        for (int x = 0; x < m_roomSize.x; x++)
        {
            for (int y = 0; y < m_roomSize.y; y++)
            {
                var tilePosition = new Vector3Int(-halfWidth + x, halfHeight - y) + m_coordinate;
                GameManager.Instance.m_tilemap.SetTile(tilePosition, null);

            }
        }
    }

    /// <summary>
    /// Fills the flag arrays from the layout texture. GetPixel counts y from the bottom row, so row
    /// y is stored at index height - y - 1. Example with height 7: texture row 0 becomes table row
    /// 6. Fully transparent pixels leave every flag false.
    /// </summary>
    private void BuildTabs()
    {
        var texture = m_room.m_layout;
        m_ground = new bool[m_roomSize.x * m_roomSize.y];
        m_pit = new bool[m_roomSize.x * m_roomSize.y];
        m_wall = new bool[m_roomSize.x * m_roomSize.y];
        m_rock = new bool[m_roomSize.x * m_roomSize.y];
        m_mirror = new bool[m_roomSize.x * m_roomSize.y];
        m_trap = new bool[m_roomSize.x * m_roomSize.y];
        m_spike = new bool[m_roomSize.x * m_roomSize.y];
        for (int y = 0; y < m_roomSize.y; y++)
        {
            for (int x = 0; x < m_roomSize.x; x++)
            {
                Color pixel = texture.GetPixel(x, y);
                int index = m_roomSize.y - y - 1;
                if (pixel.a != 0)
                {
                    // Ground is true for any of the five walkable colours, so an object cell still
                    // counts as floor for the wall-neighbour tests.
                    m_ground[x + index * m_roomSize.x] = CompareColorWithTolerance(pixel, CustomDictionary.GetGroundColor(), 0.01f) ||
                                                         CompareColorWithTolerance(pixel, CustomDictionary.GetRockColor(), 0.01f) ||
                                                         CompareColorWithTolerance(pixel, CustomDictionary.GetMirrorColor(), 0.01f) ||
                                                         CompareColorWithTolerance(pixel, CustomDictionary.GetTrapColor(), 0.01f) ||
                                                         CompareColorWithTolerance(pixel, CustomDictionary.GetSpikeColor(), 0.01f);
                    // Door-coloured pixels are treated as walls, so they get wall tiles; the
                    // actual doors are separate objects from BuildDoors.
                    m_wall[x + index * m_roomSize.x] = CompareColorWithTolerance(pixel, CustomDictionary.GetWallColor(), 0.01f) ||
                                                       CompareColorWithTolerance(pixel, CustomDictionary.GetDoorColor(), 0.01f);
                    m_pit[x + index * m_roomSize.x] = CompareColorWithTolerance(pixel, CustomDictionary.GetPitColor(), 0.01f);
                    m_rock[x + index * m_roomSize.x] = CompareColorWithTolerance(pixel, CustomDictionary.GetRockColor(), 0.01f);
                    m_mirror[x + index * m_roomSize.x] = CompareColorWithTolerance(pixel, CustomDictionary.GetMirrorColor(), 0.01f);
                    m_trap[x + index * m_roomSize.x] = CompareColorWithTolerance(pixel, CustomDictionary.GetTrapColor(), 0.01f);
                    m_spike[x + index * m_roomSize.x] = CompareColorWithTolerance(pixel, CustomDictionary.GetSpikeColor(), 0.01f);
                }
            }
        }
    }

    /// <summary>
    /// Matches when the Euclidean RGB distance is at most the tolerance, comparing squares to avoid
    /// a square root; alpha is ignored. Example with tolerance 0.01: differences of 0.006 in red
    /// and 0.008 in green give 0.000036 + 0.000064 = 0.0001, which equals 0.01² and still matches.
    /// </summary>
    private bool CompareColorWithTolerance(Color color1, Color color2, float tolerance)
    {
        float r = color1.r - color2.r;
        float g = color1.g - color2.g;
        float b = color1.b - color2.b;
        return (r * r + g * g + b * b) <= (tolerance * tolerance);
    }

    /// <summary>
    /// Chooses a tile for each wall cell from the WallTiles(level) array, based on which neighbours
    /// are walls and which are ground or pit. In table space, y - 1 is the row above and y + 1 the
    /// row below. Some cases pick a variant tile with a 10% chance, so walls can differ between
    /// visits.
    /// </summary>
    private void BuildWalls()
    {
        int level = GameManager.Instance.m_level;
        int halfWidth = m_roomSize.x / 2;
        int halfHeight = m_roomSize.y / 2;
        for (int x = 0; x < m_roomSize.x; x++)
        {
            for (int y = 0; y < m_roomSize.y; y++)
            {
                if (m_wall[x + y * m_roomSize.x])
                {
                    Vector3Int wallPosition = new Vector3Int(-halfWidth + x, halfHeight - y) + m_coordinate;
                    // Check neighbors for wall tiles
                    bool hasLeftWall = x - 1 >= 0 && m_wall[(x - 1) + y * m_roomSize.x];
                    bool hasRightWall = x + 1 < m_roomSize.x && m_wall[(x + 1) + y * m_roomSize.x];
                    bool hasUpWall = y - 1 >= 0 && m_wall[x + (y - 1) * m_roomSize.x];
                    bool hasDownWall = y + 1 < m_roomSize.y && m_wall[x + (y + 1) * m_roomSize.x];

                    // Check neighbors for ground tiles
                    bool hasLeftGround = x - 1 >= 0 && (m_ground[(x - 1) + y * m_roomSize.x] || m_pit[(x - 1) + y * m_roomSize.x]);
                    bool hasRightGround = x + 1 < m_roomSize.x && (m_ground[(x + 1) + y * m_roomSize.x] || m_pit[(x + 1) + y * m_roomSize.x]);
                    bool hasDownGround = y - 1 >= 0 && (m_ground[x + (y - 1) * m_roomSize.x] || m_pit[x + (y - 1) * m_roomSize.x]);

                    // Determine wall type based on combined neighbors
                    if (hasLeftWall)
                    {
                        if (hasUpWall)
                        {
                            if (hasRightGround)
                            {
                                GameManager.Instance.m_tilemap.SetTile(wallPosition, CustomDictionary.WallTiles(level)[11]);
                            }
                            else
                            {
                                GameManager.Instance.m_tilemap.SetTile(wallPosition, CustomDictionary.WallTiles(level)[7]);
                            }
                        }
                        else if (hasDownWall)
                        {
                            if (hasRightGround)
                            {
                                GameManager.Instance.m_tilemap.SetTile(wallPosition, CustomDictionary.WallTiles(level)[9]);
                            }
                            else
                            {
                                GameManager.Instance.m_tilemap.SetTile(wallPosition, CustomDictionary.WallTiles(level)[2]);
                            }
                        }
                        else if (hasDownGround)
                        {
                            if (Random.Range(0f, 1f) < 0.1f)
                            {
                                GameManager.Instance.m_tilemap.SetTile(wallPosition, CustomDictionary.WallTiles(level)[15]);
                            }
                            else
                            {
                                GameManager.Instance.m_tilemap.SetTile(wallPosition, CustomDictionary.WallTiles(level)[6]);
                            }
                        }
                        else
                        {
                            if (Random.Range(0f, 1f) < 0.1f)
                            {
                                GameManager.Instance.m_tilemap.SetTile(wallPosition, CustomDictionary.WallTiles(level)[12]);
                            }
                            else
                            {
                                GameManager.Instance.m_tilemap.SetTile(wallPosition, CustomDictionary.WallTiles(level)[1]);
                            }
                        }
                    }
                    else if (hasRightWall)
                    {
                        if (hasUpWall)
                        {
                            if (hasLeftGround)
                            {
                                GameManager.Instance.m_tilemap.SetTile(wallPosition, CustomDictionary.WallTiles(level)[10]);
                            }
                            else
                            {
                                GameManager.Instance.m_tilemap.SetTile(wallPosition, CustomDictionary.WallTiles(level)[5]);
                            }
                        }
                        else if (hasDownWall)
                        {
                            if (hasLeftGround)
                            {
                                GameManager.Instance.m_tilemap.SetTile(wallPosition, CustomDictionary.WallTiles(level)[8]);
                            }
                            else
                            {
                                GameManager.Instance.m_tilemap.SetTile(wallPosition, CustomDictionary.WallTiles(level)[0]);
                            }
                        }
                    }
                    else
                    {
                        if (hasLeftGround)
                        {
                            if (Random.Range(0f, 1f) < 0.1f)
                            {
                                GameManager.Instance.m_tilemap.SetTile(wallPosition, CustomDictionary.WallTiles(level)[14]);
                            }
                            else
                            {
                                GameManager.Instance.m_tilemap.SetTile(wallPosition, CustomDictionary.WallTiles(level)[4]);
                            }
                        }
                        else if (hasRightGround)
                        {
                            if (Random.Range(0f, 1f) < 0.1f)
                            {
                                GameManager.Instance.m_tilemap.SetTile(wallPosition, CustomDictionary.WallTiles(level)[13]);
                            }
                            else
                            {
                                GameManager.Instance.m_tilemap.SetTile(wallPosition, CustomDictionary.WallTiles(level)[3]);
                            }
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// Creates one door per entrance flag and links it to this room (to unload) and to the
    /// neighbouring room (to load). The neighbour's level coordinate must exist in m_levelRooms. In
    /// the level grid, up is y - 1 and down is y + 1, while in world space the up door sits at +y.
    /// </summary>
    private void BuildDoors(Vector2Int levelCoordinate)
    {
        int level = GameManager.Instance.m_level;
        m_doors = new List<Door>();
        // Uses integer halves of the texture size. Example with width 9 and nodeSize 1: 9 / 2 = 4,
        // so the left door sits at coordinate.x - 4 and the right door at coordinate.x + 4.
        Vector3 worldCentralPoint = new Vector3(m_room.m_layout.width / 2 * GameManager.Instance.m_nodeSize, m_room.m_layout.height / 2 * GameManager.Instance.m_nodeSize);
        if (m_hasEntranceLeft)
        {
            Vector3 doorPosition = new Vector3(-worldCentralPoint.x + m_coordinate.x * GameManager.Instance.m_nodeSize, (m_coordinate.y) * GameManager.Instance.m_nodeSize);
            // Rotated 90° for left, -90° for right, 0° for up and 180° for down, so that each door
            // faces its edge.
            var doorGO = Object.Instantiate(CustomDictionary.Door(level), doorPosition, Quaternion.Euler(0, 0, 90));
            Door door = doorGO.GetComponent<Door>();
            m_doors.Add(door);
            door.m_roomToUnload = this;
            Vector2Int newCoordinate = new Vector2Int(levelCoordinate.x - 1, levelCoordinate.y);
            door.m_roomToLoad = GameManager.Instance.m_levelRooms[newCoordinate];
            door.m_roomToLoadCoordinate = newCoordinate;
            // The door is tracked with the other objects so that DeInstantiate destroys it;
            // BuildDoors builds a new door on every visit.
            m_instantiatedObjects.Add(door.gameObject);
        }
        if (m_hasEntranceRight)
        {
            Vector3 doorPosition = new Vector3(worldCentralPoint.x + m_coordinate.x * GameManager.Instance.m_nodeSize, (m_coordinate.y) * GameManager.Instance.m_nodeSize);
            var doorGO = Object.Instantiate(CustomDictionary.Door(level), doorPosition, Quaternion.Euler(0, 0, -90));
            Door door = doorGO.GetComponent<Door>();
            m_doors.Add(door);
            doorGO.GetComponent<Door>().m_roomToUnload = this;
            Vector2Int newCoordinate = new Vector2Int(levelCoordinate.x + 1, levelCoordinate.y);
            door.m_roomToLoad = GameManager.Instance.m_levelRooms[newCoordinate];
            door.m_roomToLoadCoordinate = newCoordinate;
            m_instantiatedObjects.Add(door.gameObject);
        }
        if (m_hasEntranceUp)
        {
            Vector3 doorPosition = new Vector3((m_coordinate.x) * GameManager.Instance.m_nodeSize, worldCentralPoint.y + m_coordinate.y * GameManager.Instance.m_nodeSize);
            var doorGO = Object.Instantiate(CustomDictionary.Door(level), doorPosition, Quaternion.identity);
            Door door = doorGO.GetComponent<Door>();
            m_doors.Add(door);
            doorGO.GetComponent<Door>().m_roomToUnload = this;
            Vector2Int newCoordinate = new Vector2Int(levelCoordinate.x, levelCoordinate.y - 1);
            door.m_roomToLoad = GameManager.Instance.m_levelRooms[newCoordinate];
            door.m_roomToLoadCoordinate = newCoordinate;
            m_instantiatedObjects.Add(door.gameObject);
        }
        if (m_hasEntranceDown)
        {
            Vector3 doorPosition = new Vector3((m_coordinate.x) * GameManager.Instance.m_nodeSize, -worldCentralPoint.y + m_coordinate.y * GameManager.Instance.m_nodeSize);
            var doorGO = Object.Instantiate(CustomDictionary.Door(level), doorPosition, Quaternion.Euler(0, 0, 180));
            Door door = doorGO.GetComponent<Door>();
            m_doors.Add(door);
            doorGO.GetComponent<Door>().m_roomToUnload = this;
            Vector2Int newCoordinate = new Vector2Int(levelCoordinate.x, levelCoordinate.y + 1);
            door.m_roomToLoad = GameManager.Instance.m_levelRooms[newCoordinate];
            door.m_roomToLoadCoordinate = newCoordinate;
            m_instantiatedObjects.Add(door.gameObject);
        }
    }

    /// <summary>
    /// Spawns nothing in a cleared room. Enemy and boss positions are (location + m_coordinate) *
    /// nodeSize, without the half-node offset used for tiles, so locations are relative to the
    /// room's centre cell.
    /// </summary>
    private void SpawnEnemies()
    {
        if (m_alreadyCleared)
        {
            return;
        }
        for (var i = 0; i < m_enemiesType.Length; ++i)
        {
            var pos = new Vector3((m_enemiesLocation[i].x + m_coordinate.x) * GameManager.Instance.m_nodeSize, (m_enemiesLocation[i].y + m_coordinate.y) * GameManager.Instance.m_nodeSize);
            var enemy = CustomDictionary.GetEnemyObject(m_enemiesType[i]);
            m_enemiesObjects.Add(Object.Instantiate(enemy, pos, Quaternion.identity).GetComponent<Enemy>());

        }
        // The boss goes into the same list as regular enemies, so the room is cleared only when
        // the boss is dead too.
        if (m_room.m_boss != EBossType.None)
        {
            var pos = new Vector3((m_room.m_bossLocation.x + m_coordinate.x) * GameManager.Instance.m_nodeSize, (m_room.m_bossLocation.y + m_coordinate.y) * GameManager.Instance.m_nodeSize);
            var boss = CustomDictionary.GetBossObject(m_room.m_boss);
            m_enemiesObjects.Add(Object.Instantiate(boss, pos, Quaternion.identity).GetComponent<Enemy>());
        }
    }

    /// <summary>
    /// Called when an enemy leaves play. Whenever the list is empty after the removal, the clear
    /// sequence runs, even when the enemy passed in was not in the list.
    /// </summary>
    public void RemoveEnnemy(Enemy enemy)
    {
        m_enemiesObjects.Remove(enemy);
        if (m_enemiesObjects.Count == 0)
        {
            // Setting this flag keeps the room's enemies from respawning on later visits.
            m_alreadyCleared = true;
            foreach (Door door in m_doors)
            {
                door.OpenDoor();
            }
            if (m_room.m_boss == EBossType.None)
            {
                Debug.Log("Of course we do not enter this");
            }
            // Regular rooms, outside level -1, get a pickup half the time. Random.Range(0, 100)
            // returns 0 to 99, so types 0, 1 and 2 are chosen with chances 15%, 70% and 15%.
            // Example: rand 14 gives type 0, rand 15 gives type 1, rand 85 gives type 2.
            if (GameManager.Instance.m_level != -1 && Random.Range(0f, 1f) <= 0.5f && m_room.m_boss == EBossType.None)
            {
                // Empty lists start the search at the room's centre node.
                var node = FindPickupSpawnLocation(new List<Node>(), new List<Node>());
                var rand = Random.Range(0, 100);
                var type = 0;
                if (rand < 15)
                {
                    type = 0;
                }
                else if (rand < 85)
                {
                    type = 1;
                }
                else
                {
                    type = 2;
                }
                var pickupPrefab = CustomDictionary.GetPickup(type);
                m_pickup = Object.Instantiate(pickupPrefab, node.m_position, Quaternion.identity);
            }
            else if (m_room.m_boss != EBossType.None && GameManager.Instance.m_playerStats.GetOboles() == 0)
            {
                Debug.Log("A xoin is suposed to be spawned here");
                var node = FindPickupSpawnLocation(new List<Node>(), new List<Node>());
                var pickupPrefab = CustomDictionary.GetPickup(1);
                m_pickup = Object.Instantiate(pickupPrefab, node.m_position, Quaternion.identity);
            }
            // Counted once per room, because clearing also sets m_alreadyCleared and enemies no
            // longer spawn here.
            GameManager.Instance.m_playerStats.m_nbRoomCleared++;
        }
    }

    /// <summary>
    /// Camera at the room's centre, raised by one node, at z = -10.
    /// </summary>
    public Vector3 CameraCoordinateForRoom()
    {
        return new Vector3(m_coordinate.x * GameManager.Instance.m_nodeSize, (m_coordinate.y + 1) * GameManager.Instance.m_nodeSize, -10);
    }

    /// <summary>
    /// Rebuilds the rock and mirror flags from the current object positions, so moved objects
    /// reappear at their new cells after the room is redrawn. World position is converted to a cell
    /// and then to table indices by reversing the tile formula. Example with halfWidth 4 and
    /// halfHeight 3: cell offset (-4, 3) gives table (0, 0). Every rock and mirror must still lie
    /// inside the room rectangle, or the index falls outside the array.
    /// </summary>
    public void RegisterNewRockAndMirrorPosition()
    {
        int halfWidth = m_roomSize.x / 2;
        int halfHeight = m_roomSize.y / 2;

        bool[] newRock = new bool[m_rock.Length];
        bool[] newMirror = new bool[m_mirror.Length];
        foreach (GameObject obj in m_instantiatedObjects)
        {
            // An object with both components is recorded only as a rock.
            if (obj.GetComponent<Rock>())
            {
                var gridLayout = GameManager.Instance.m_tilemap.WorldToCell(obj.transform.position);
                Vector2Int coordinate = (Vector2Int)(gridLayout - m_coordinate);
                Vector2Int posInTable = new Vector2Int(coordinate.x + halfWidth, halfHeight - coordinate.y);
                newRock[posInTable.x + posInTable.y * m_roomSize.x] = true;
            }
            else if (obj.GetComponent<Mirror>())
            {
                var gridLayout = GameManager.Instance.m_tilemap.WorldToCell(obj.transform.position);
                Vector2Int coordinate = (Vector2Int)(gridLayout - m_coordinate);
                Vector2Int posInTable = new Vector2Int(coordinate.x + halfWidth, halfHeight - coordinate.y);
                newMirror[posInTable.x + posInTable.y * m_roomSize.x] = true;
            }
        }
        m_rock = newRock;
        m_mirror = newMirror;
    }

    /// <summary>
    /// Breadth-first search outward from the room's centre node. Each recursive call handles one
    /// ring of nodes and returns the first node that is walkable and holds no object. closedNodes
    /// stops a node from being expanded twice when neighbours share it.
    /// </summary>
    private Node FindPickupSpawnLocation(List<Node> openedNodes, List<Node> closedNodes)
    {
        float nodeSize = GameManager.Instance.m_nodeSize;
        if (openedNodes.Count == 0)
        {
            var position = new Vector2(m_coordinate.x * nodeSize, m_coordinate.y * nodeSize);
            openedNodes.Add(GameManager.Instance.m_customGrid.GetNodeAtPosition(position));
        }
        List<Node> processList = new List<Node>();
        foreach (Node node in openedNodes)
        {
            // The same node can appear several times in one ring; only its first copy is examined.
            if (closedNodes.Contains(node))
            {
                continue;
            }
            if (node.m_walkable && node.GetObject() == null)
            {
                return node;
            }
            closedNodes.Add(node);
            processList.Add(GameManager.Instance.m_customGrid.GetLeftNode(node));
            processList.Add(GameManager.Instance.m_customGrid.GetRightNode(node));
            processList.Add(GameManager.Instance.m_customGrid.GetUpNode(node));
            processList.Add(GameManager.Instance.m_customGrid.GetDownNode(node));
        }
        // The neighbours collected from this ring become the next ring to test.
        return FindPickupSpawnLocation(processList, closedNodes);
    }
}
