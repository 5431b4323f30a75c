/*
 * Runs a turn-based grid dungeon as a single manager that persists across scene loads. Awake
 * applies saved options, and StartGame or LoadGame finds the scene objects and starts a coroutine
 * that builds the room layout and the CustomGrid. Movement input is ignored until levelCreated is
 * set. Each move or skip plays one turn: the player moves, then enemies prepare, move and attack
 * in three phases, each waiting tempsAction when an enemy needs time to animate. A click can cut
 * those phases short, and every path ends in EndTurn, which ticks traps and statuses, spawns
 * queued enemies, removes the dead and damages the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    // --------------------- //
    #region Game settings
    // --------------------- //

    public int m_level;

    /// <summary>
    /// Seconds each enemy phase waits when some enemy reports it needs animation time; Awake
    /// overwrites it with the saved animation speed.
    /// </summary>
    public static float tempsAction = 1.0f;

    /// <summary>
    /// The live manager. Awake destroys the object of any earlier one, so the newest manager always
    /// replaces it.
    /// </summary>
    public static GameManager Instance;
    /// <summary>
    /// OnApplicationQuit saves player and level only while this is true. OpenCircle holds it false
    /// while the opening animation plays.
    /// </summary>
    public bool m_gameStarted;
    public bool m_canContinue;
    
    [Header("Player Reference")]
    public BasicCharController m_player;
    public PlayerStats m_playerStats;
    public HUD m_hud;

    [Header("Tilemap References")]
    public UnityEngine.Tilemaps.Tilemap m_tilemap;

    [Header("Custom Grid Parameters")]
    public float m_nodeSize = 1.6f;
    public bool m_drawGrid = false;
    public CustomGrid m_customGrid;
    /// <summary>
    /// ExecuteMovement ignores input while this is false. It is cleared before each build or load
    /// and set only when that build or load finishes.
    /// </summary>
    public bool levelCreated = false;

    /// <summary>
    /// Rooms are keyed by their room-grid coordinate. m_roomOrigin is the start room's key and
    /// m_levelSize is the extent of the room grid.
    /// </summary>
    public Dictionary<Vector2Int, InstantiatedRoom> m_levelRooms;
    public Vector2Int m_levelSize;
    public Vector2Int m_roomOrigin;

    public List<Partition> m_knownPartitions;
    public int m_partitionSize;

    public GameObject note_prefab;

    #endregion

    #region Game Properties

    public bool IsGamePaused = false;
    public bool IsDialogPaused = false;
    public List<partitionPlot> m_partitionsPlot = new List<partitionPlot>();
    public List<PlayerObserveur> m_observeurs = new List<PlayerObserveur>();

    public InstantiatedRoom m_currentRoom;
    public UIMarchand m_uiMarchand;

    /// <summary>
    /// True while EnemyActionsWithDelay runs. PassAnimationsOnClick polls only while it is true,
    /// and EndTurn clears it.
    /// </summary>
    bool isPlayingEnemies = false;
    public bool m_shortcutAnimations = false;

    /// <summary>
    /// The last enemy phase entered. EndEnemiesTurn reads it to decide which phases still have to
    /// run when a click cuts the turn short.
    /// </summary>
    private EPlayerState etatAnimation = EPlayerState.EnnemyPreparing;
    /// <summary>
    /// Each phase method clears this while enemies act, and WaitForEnnemiesToPlay sets it again
    /// once the phase is recorded.
    /// </summary>
    private bool isReadyToBeStop = true;

    /// <summary>
    /// The four movement directions, without EDirection.None.
    /// </summary>
    public static List<EDirection> pointsCardinaux = new List<EDirection>()
    {
        EDirection.Down,
        EDirection.Left,
        EDirection.Right,
        EDirection.Up
    };

    float m_holdTimer;
    float m_holdLift = 1.0f;
    bool m_holdOnce = false;
    /// <summary>
    /// Enemies queued per node, so a node holds at most one. EndTurn instantiates each entry once,
    /// then clears the queue.
    /// </summary>
    public Dictionary<Node, GameObject> m_ennemiesToSpawn = new Dictionary<Node, GameObject>();
    /// <summary>
    /// Its blend shape 0 is the radius that OpenCircle shrinks.
    /// </summary>
    [HideInInspector]public SkinnedMeshRenderer m_circle;
    public GameObject pointExclamation;
    public Sprite deathSprite;

    public SoundManager m_soundManager;

    #endregion

    // --------------------- //
    #region InitialisationFunctions
    // --------------------- //

    void Awake()
    {
        // Saved options are applied only by the program's first GameManager, and only when a save
        // exists; later ones find the options already in use, and with no save inputs and volumes
        // keep their defaults. Key codes are stored as ints and cast back.
        OptionData data = Instance == null ? SaveSystem.LoadOptions() : null;

        // Instance is replaced only after the options check above, which depends on whether an
        // earlier manager existed.
        if (Instance != null)
        {
            Destroy(Instance.gameObject);
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);

        if (data != null)
        {
            SoundManager.Instance.SetGameVolume(data.m_gameVolume);
            SoundManager.Instance.SetMusicVolume(data.m_musicVolume);
            tempsAction = data.m_animationSpeed;

            InputManager.SetLeft((KeyCode)data.m_left);
            InputManager.SetRight((KeyCode)data.m_right);
            InputManager.SetUp((KeyCode)data.m_up);
            InputManager.SetDown((KeyCode)data.m_down);
            InputManager.SetSkip((KeyCode)data.m_skip);
            InputManager.SetLyre((KeyCode)data.m_lyre);
            InputManager.SetMenu((KeyCode)data.m_menu);
            InputManager.SetInteract((KeyCode)data.m_interact);
        }

        m_gameStarted = false;
        m_canContinue = true;

        // LoadGame appends to this list, so Awake must run before it.
        m_knownPartitions = new List<Partition>();

        m_holdTimer = m_holdLift;

        m_soundManager = FindObjectOfType<SoundManager>();
    }

    public void StartGame()
    {
        // Starting at -1 gives music tier 0 and no arrow on the first build. The first NextLevel
        // raises it to 0.
        m_level = -1;

        m_player = FindObjectOfType<BasicCharController>();
        m_playerStats = FindObjectOfType<PlayerStats>();
        m_hud = FindObjectOfType<HUD>();
        m_uiMarchand = FindObjectOfType<UIMarchand>();
        m_circle = FindObjectOfType<SkinnedMeshRenderer>();

        // A scene object named exactly "Tilemap" must exist. GameObject.Find returns null
        // otherwise, and the GetComponent call would throw.
        m_tilemap = GameObject.Find("Tilemap").GetComponent<UnityEngine.Tilemaps.Tilemap>();
        levelCreated = false;

        // The build runs as a coroutine because it first waits for CustomDictionary to finish
        // initialising.
        StartCoroutine(BuildLevelAndGrid());
    }

    public void LoadGame(PlayerData playerData, LevelData levelData)
    {
        m_level = levelData.m_level;

        m_player = FindObjectOfType<BasicCharController>();
        m_playerStats = FindObjectOfType<PlayerStats>();
        m_hud = FindObjectOfType<HUD>();
        m_uiMarchand = FindObjectOfType<UIMarchand>();
        m_circle = FindObjectOfType<SkinnedMeshRenderer>();

        // Stats are restored first and the HUD is then refreshed from the stats, so both show the
        // same values.
        m_playerStats.SetLife(playerData.m_health);
        m_playerStats.SetOboles(playerData.m_money);

        m_hud.UpLife(m_playerStats.GetLife());
        m_hud.UpOboles(m_playerStats.GetOboles());

        m_tilemap = GameObject.Find("Tilemap").GetComponentInChildren<UnityEngine.Tilemaps.Tilemap>();
        // Index i reads m_knownPartitions and m_partitionCharge in parallel, so the charge array
        // must be at least as long as the partition array.
        for (int i = 0; i < playerData.m_knownPartitions.Length; ++i)
        {
            // GetPartition draws the melody's notes on the lyre, so it is called once.
            Partition partition = CustomDictionary.GetPartition(playerData.m_knownPartitions[i]);
            Debug.Log(partition.name);
            partition.SetCurrentDelay(playerData.m_partitionCharge[i]);
            m_knownPartitions.Add(partition);
        }

        levelCreated = false;

        StartCoroutine(LoadLevelAndGrid(levelData));
    }
    #endregion

    // --------------------- //
    #region Update and Inputs
    // --------------------- //
    void Update()
    {
        // While paused, no input is read and the skip flag is not cleared either.
        if (IsGamePaused)
            return;

        // The skip request is cleared at the start of every frame and set just below by a mouse
        // click, so it only matters within the frame of the click.
        if (m_shortcutAnimations)
            m_shortcutAnimations = false;

        // A click cuts the observers' animations short, and PassAnimationsOnClick ends the turn.
        if (Input.GetMouseButtonDown(0))
        {
            m_shortcutAnimations = true;
            RefreshPlayerObserveurs();
        }

        // Only one action is taken per frame, in this priority: left, right, up, down, skip, lyre,
        // interact.
        if (InputManager.GetLeftDown())
        {
            ExecuteMovement(EDirection.Left);
        }
        else if (InputManager.GetRightDown())
        {
            ExecuteMovement(EDirection.Right);
        }
        else if (InputManager.GetUpDown())
        {
            ExecuteMovement(EDirection.Up);
        }
        else if (InputManager.GetDownDown())
        {
            ExecuteMovement(EDirection.Down);
        }
        else if (InputManager.GetSkipDown())
        {
            // A skip passes None. ExecuteMovement then skips the move and the pickup, but the
            // enemies still take their turn.
            ExecuteMovement(EDirection.None);
        }
        else if (InputManager.GetLyreDown())
        {
            ExecuteAction(EAction.Music);
        }
        else if (InputManager.GetInteractDown())
        {
            ExecuteAction(EAction.Lift);
        }

        
        // The debug grid is drawn on every frame while the flag is set.
        if (m_customGrid != null && m_drawGrid)
        {
            m_customGrid.DrawDebug();
        }

        // K applies an Explosive attack to every enemy in the current room.
        if (Input.GetKeyDown(KeyCode.K))
        {
            foreach (Enemy enemi in m_currentRoom.m_enemiesObjects)
            {
                enemi.ResolveAttack(EAttackType.Explosive);
            }
        }

        //-------- DEBUG --------
        if (Input.GetKeyDown(KeyCode.P))
        {
            // P appends partitions 0 to 9 on every press, so pressing it again adds the same ten
            // once more.
            m_knownPartitions.Add(CustomDictionary.GetPartition(0));
            m_knownPartitions.Add(CustomDictionary.GetPartition(1));
            m_knownPartitions.Add(CustomDictionary.GetPartition(2));
            m_knownPartitions.Add(CustomDictionary.GetPartition(3));
            m_knownPartitions.Add(CustomDictionary.GetPartition(4));
            m_knownPartitions.Add(CustomDictionary.GetPartition(5));
            m_knownPartitions.Add(CustomDictionary.GetPartition(6));
            m_knownPartitions.Add(CustomDictionary.GetPartition(7));
            m_knownPartitions.Add(CustomDictionary.GetPartition(8));
            m_knownPartitions.Add(CustomDictionary.GetPartition(9));
        }
        // L fully loads every known partition.
        if (Input.GetKeyDown(KeyCode.L))
        {
            foreach (Partition partition in m_knownPartitions)
            {
                partition.SetFullLoad();
            }
        }
        if(Input.GetKeyDown(KeyCode.N))
        {
            NextLevel();
        }
    }

    void ExecuteMovement(EDirection direction)
    {

        // No turn is played until the level is ready.
        if (!levelCreated)
            return;

        if (direction != EDirection.None)
        {
            // A refused move ends here, so no turn passes and the enemies do not act.
            if (!m_player.ExecuteDirection(direction))
                return;

            Node n = m_player.m_currentNode;
            // A collectable is picked up only from the node the player has just reached.
            if (n.IsCollectable())
            {
                n.m_collectable.PickedUp();
            }
        }
        // The Minotaure is found by its exact runtime type name. If the room holds several, the
        // last one in the list is used.
        Enemy minotaure = null;
        foreach(Enemy enemy in m_currentRoom.m_enemiesObjects)
        {
            if(enemy.GetType().Name == "Minotaure")
            {
                minotaure = enemy;
            }
        }

        // Without a Minotaure the regular three-phase enemy turn runs.
        if (minotaure == null)
        {
            EnemyActions();
            return;
        }

        StartCoroutine(MinotaureActions(minotaure));
    }

    IEnumerator MinotaureActions(Enemy minotaure)
    {
        // The Minotaure acts alone through its own three phases; its ActAttack then hands on to
        // EnemyActions, or to WaitForEndOfMovement after a charge, and those call EndTurn.
        yield return WaitForEnnemiesToPlay(minotaure.ActPrepareAttack(), EPlayerState.EnnemyPreparing);
        yield return WaitForEnnemiesToPlay(minotaure.ActMove(), EPlayerState.EnnemyMoving);
        yield return WaitForEnnemiesToPlay(minotaure.ActAttack(), EPlayerState.EnnemyAttacking);
    }

    public void EnemyActions()
    {
        // The handle ec lets PassAnimationsOnClick stop the phase coroutine when the player
        // clicks.
        Coroutine ec = StartCoroutine(EnemyActionsWithDelay());
        StartCoroutine(PassAnimationsOnClick(ec));
    }

    IEnumerator WaitForEnnemiesToPlay(bool need_wait, EPlayerState state)
    {
        // The phase is recorded, and stopping is allowed, even when no wait follows, so a click
        // always sees the latest phase.
        etatAnimation = state;

        isReadyToBeStop = true;

        // When no enemy needs time, the coroutine ends in the same frame and the next phase starts
        // at once. With tempsAction at 1 and all three phases waiting, EndTurn comes after about
        // three seconds.
        if (need_wait)
        {
            m_player.SetPlayerState(state);
            yield return new WaitForSeconds(tempsAction);
        }
    }

    IEnumerator PassAnimationsOnClick(Coroutine routine)//Function appelé par EnemyActions pour savoir si l'on clique pour passer les animations
    {
        // This polls once per frame. On a click it stops the phase coroutine and lets
        // EndEnemiesTurn finish the turn without waiting.
        while (isPlayingEnemies)
        {
            if (m_shortcutAnimations)
            {
                do { } while (isReadyToBeStop == false);

                Debug.Log("Arret !");
                StopCoroutine(routine); //on s'arrête au dernier échange demandé
                EndEnemiesTurn();
                isPlayingEnemies = false;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Each phase method runs before its phase is recorded, so the recorded phase is already done.
    /// Preparing still needs move and attack, Moving needs only attack, and Attacking needs nothing
    /// but EndTurn.
    /// </summary>
    void EndEnemiesTurn()//Function finale pour terminer le tour de l'ennemi si l'on click sur le bouton
    {
        switch (etatAnimation)
        {
            case EPlayerState.EnnemyMoving:
                EnemiesAttack();

                break;
            case EPlayerState.EnnemyPreparing:
                EnemiesMove();
                EnemiesAttack();

                break;
        }
        EndTurn();
    }

    /// <summary>
    /// ActPrepareAttack is called on every living enemy other than a Minotaure. The result is true
    /// if any of them asked for a wait.
    /// </summary>
    bool EnemiesPrepareAttack()
    {
        isReadyToBeStop = false;
        bool need_wait = false;

        List<Enemy> enemies = m_currentRoom.m_enemiesObjects;

        foreach (Enemy enemy in enemies)
        {
            if (enemy.GetType().Name != "Minotaure" && enemy.m_etat != EEtatEnnemi.Dead && enemy.ActPrepareAttack())
            {
                need_wait = true;
            }
        }
        return need_wait;
    }

    /// <summary>
    /// The same scan as the prepare phase, calling ActMove. Enemies that report no movement add no
    /// wait.
    /// </summary>
    bool EnemiesMove()
    {
        isReadyToBeStop = false;
        bool need_wait = false;
        List<Enemy> enemies = m_currentRoom.m_enemiesObjects;

        foreach (Enemy enemy in enemies)
        {
            if (enemy.GetType().Name != "Minotaure" && enemy.m_etat != EEtatEnnemi.Dead && enemy.ActMove())
            {
                need_wait = true;
            }
        }
        return need_wait;
    }

    /// <summary>
    /// ActAttack is called on every enemy other than a Minotaure. The result is true if any attack
    /// needs animation time.
    /// </summary>
    bool EnemiesAttack()
    {
        isReadyToBeStop = false;
        bool need_wait = false;
        List<Enemy> enemies = m_currentRoom.m_enemiesObjects;

        foreach (Enemy enemy in enemies)
        {
            if (enemy.GetType().Name != "Minotaure" && enemy.ActAttack())
            {
                need_wait = true;
            }
        }
        return need_wait;
    }

    public IEnumerator EnemyActionsWithDelay()
    {
        // StartCoroutine runs this body up to its first yield before returning, so the flag is
        // already true when the watcher starts. If no phase waits, the whole turn finishes inside
        // that first call, and the watcher exits at once.
        isPlayingEnemies = true;
        bool need_wait = EnemiesPrepareAttack();
        yield return WaitForEnnemiesToPlay(need_wait, EPlayerState.EnnemyPreparing);
        
        need_wait = EnemiesMove();
        yield return WaitForEnnemiesToPlay(need_wait, EPlayerState.EnnemyMoving);
        
        need_wait = EnemiesAttack();
        yield return WaitForEnnemiesToPlay(need_wait, EPlayerState.EnnemyAttacking);

        // This EndTurn is skipped when PassAnimationsOnClick stops the coroutine, because
        // EndEnemiesTurn calls EndTurn instead.
        EndTurn();
    }

    /// <summary>
    /// The order of steps matters: traps, then statuses, then queued spawns, then removal of dead
    /// enemies, then the clearing rules, and only then player damage and the HUD.
    /// </summary>
    public void EndTurn()
    {
        isPlayingEnemies = false;
        m_shortcutAnimations = false;
        foreach(Piege piege in m_currentRoom.m_piegesObjects)
        {
            piege.UpdatePiege();
        }
        foreach (Enemy enemy in m_currentRoom.m_enemiesObjects)
        {
            // Stun takes precedence. Confusion counts down only on turns where the enemy is not
            // stunned.
            if (enemy.m_stunned > 0)
            {
                enemy.ReduceStun();
            }
            else if (enemy.m_confused > 0)
            {
                enemy.ReduceConfusion();
            }
        }

        // Queued enemies join the room before the dead sweep and the last-enemy rule, so they
        // count there. One surviving non-boss plus one spawn makes a count of 2, and neither is
        // killed.
        foreach (KeyValuePair<Node, GameObject> ennemySpawner in m_ennemiesToSpawn)
        {
            GameObject newPrefab = Instantiate(ennemySpawner.Value, (Vector3)ennemySpawner.Key.m_position, Quaternion.identity);
            newPrefab.SetActive(true);
            newPrefab.GetComponent<Spawnable>().m_currentNode = ennemySpawner.Key;
            ennemySpawner.Key.SetObject(newPrefab.GetComponent<Spawnable>());

            // The room's enemy list is read, appended to, and assigned back.
            List<Enemy> tmpEnemies = m_currentRoom.m_enemiesObjects;
            tmpEnemies.Add(newPrefab.GetComponent<Enemy>());
            m_currentRoom.m_enemiesObjects = tmpEnemies;
        }
        m_ennemiesToSpawn.Clear();

        // KillEnemy calls the room's RemoveEnnemy, so dead enemies are gathered first and killed
        // after this loop ends.
        List<Enemy> ennemiesToRemove = new List<Enemy>();
        foreach (Enemy enemy in m_currentRoom.m_enemiesObjects)
        {
            if (enemy.IsDead())
            {
                ennemiesToRemove.Add(enemy);
            }
        }

        foreach (Enemy enemiToRemove in ennemiesToRemove)
        {
            KillEnemy(enemiToRemove);
        }

        // A single remaining enemy that is not a boss is removed too. Three enemies with two dead
        // leave one, and that one is killed here.
        if(m_currentRoom.m_enemiesObjects.Count == 1 && !m_currentRoom.m_enemiesObjects[0].m_isBoss)
        {
            KillEnemy(m_currentRoom.m_enemiesObjects[0]);
        }
        // When every remaining enemy is inanimate, all of them are killed, from a copy of the
        // list.
        if (m_currentRoom.m_enemiesObjects.Count != 0)
        {
            bool everyOneisInanimate = true;
            foreach (Enemy enemiToRemove in m_currentRoom.m_enemiesObjects)
            {
                everyOneisInanimate &= enemiToRemove.m_isInanimate;
            }
            if (everyOneisInanimate)
            {
                ennemiesToRemove = new List<Enemy>();
                foreach (Enemy enemiToRemove in m_currentRoom.m_enemiesObjects)
                {
                    ennemiesToRemove.Add(enemiToRemove);
                }

                foreach (Enemy enemiToRemove in ennemiesToRemove)
                {
                    Debug.Log(enemiToRemove.name);
                    KillEnemy(enemiToRemove);
                }
            }
        }
        // The player takes damage at the end of every turn, and the HUD is then refreshed from the
        // stats.
        m_player.GetDamaged();
        m_hud.UpLife(m_playerStats.GetLife());
        m_hud.UpOboles(m_playerStats.GetOboles());
        m_player.SetPlayerState(EPlayerState.Moving);
    }

    void KillEnemy(Enemy enemyToRemove)
    {
        // The enemy leaves the room before its fall or destroy animation starts. The kill counter
        // rises in either case.
        m_currentRoom.RemoveEnnemy(enemyToRemove);

        if(enemyToRemove.IsFallen())
        {
            enemyToRemove.ChuteLibre();
        }
        else
        {
            StartCoroutine(enemyToRemove.DestroyObjectCoroutine());
        }

        m_playerStats.m_nbEnemyKilled++;
    }

    void ExecuteAction(EAction action)
    {
        m_player.Act(action);
    }
    #endregion

    // --------------------- //
    #region Notes and Melodies
    // --------------------- //

    public bool AddNote(EDirection note)
    {
        // The note's sound plays first. The result is true only when the note completes a known
        // partition.
        m_soundManager.PlayNote(note);

        if (DetectPartition(note))
            return true;
        else
            return false;
    }

    public void ClearNotes()
    {
        // Every known partition drops the notes it has gathered so far.
        foreach (Partition partition in m_knownPartitions)
        {
            partition.CleanNotes();
        }
    }

    bool DetectPartition(EDirection m_playedNote)
    {
        // The first partition whose ComparePartition accepts the note is activated and triggers
        // the Music action. The search stops there, so at most one partition fires per note, and
        // list order decides between matches.
        foreach (Partition partition in m_knownPartitions)
        {
            if (partition.ComparePartition(m_playedNote))
            {
                partition.Activate();
                ExecuteAction(EAction.Music);
                return true;
            }
        }
        return false;
    }
    #endregion

    // --------------------- //
    #region Utilities
    // --------------------- //

    public static Quaternion DirectionToRotation(EDirection direction)
    {
        // Rotation about z: Down 0°, Right 90°, Up 180°, Left 270°. None falls through to
        // identity, the same as Down.
        if (direction == EDirection.Left)
        {
            return Quaternion.Euler(0, 0, 90 * 3);
        }
        else if (direction == EDirection.Right)
        {
            return Quaternion.Euler(0, 0, 90);
        }
        else if (direction == EDirection.Up)
        {
            return Quaternion.Euler(0, 0, 90 * 2);
        }
        else if (direction == EDirection.Down)
        {
            return Quaternion.Euler(0, 0, 0);
        }

        return Quaternion.Euler(0, 0, 0);
    }

    /// <summary>
    /// Returns unit grid steps, with y pointing up. None gives the zero vector.
    /// </summary>
    public static Vector2 DirectionToVector(EDirection direction)
    {
        if (direction == EDirection.Left)
        {
            return new Vector2(-1, 0);
        }
        else if (direction == EDirection.Right)
        {
            return new Vector2(1, 0);
        }
        else if (direction == EDirection.Up)
        {
            return new Vector2(0, 1);
        }
        else if (direction == EDirection.Down)
        {
            return new Vector2(0, -1);
        }

        return new Vector2(0, 0);
    }

    public PlayerStats GetPlayerStats()
    {
        return m_playerStats;
    }
    #endregion

    // --------------------- //
    #region Level Generation and Miscellaneous
    // --------------------- //
    IEnumerator BuildLevelAndGrid()
    {
        //wait Custom Dictionary initialisation
        while (!CustomDictionary.isInitialized)
        {
            // Checked once per frame until room data is available.
            yield return null;
        }

        // Music tiers: level 0 or below gives 0, levels 1–2 give 1, 3–4 give 2, 5–6 give 3, and 7
        // and up give 4.
        var musicLevel = m_level <= 0 ? 0 : m_level < 3 ? 1 : m_level < 5 ? 2 : m_level < 7 ? 3 : 4;
        m_soundManager.PlayMusic(musicLevel);
        // Only the last tier gets 20 rooms. Level 7, for instance, maps to tier 4 and 20 rooms.
        var roomsNb = musicLevel == 4 ? 20 : 10;

        m_levelRooms = new Dictionary<Vector2Int, InstantiatedRoom>();
        // GenerateLevel fills the room dictionary and sets m_roomOrigin through ref. It returns
        // the size of the room grid.
        m_levelSize = LevelGenerator.GenerateLevel(roomsNb, ref m_roomOrigin, ref m_levelRooms); //Room grid size
        
        // The width and height of global room 0's layout texture are used as the tile size of
        // every room.
        Texture2D roomLayout = CustomDictionary.GetGlobalRoom(0).m_layout;
        Vector3Int sizeGrid = new Vector3Int(roomLayout.width, roomLayout.height); //Tile grid size

        Vector2 middle = new Vector2((m_levelSize.x - 1) / 2.0f, (m_levelSize.y - 1) / 2.0f);
        // Start-room offset from the grid centre, in tiles, scaled to world units. With size
        // (5,3), origin (2,0), rooms 10×8 and node 1.6: middle is (2,1), the offset is (0,-8), and
        // the origin is (0,-12.8).
        Vector2 origin = new Vector2((int)((middle.x - m_roomOrigin.x) * sizeGrid.x), (int)((middle.y - m_roomOrigin.y) * -sizeGrid.y)) * m_nodeSize; //Grid origin, going left to right and down to up
        // The grid spans every room. The example above gives 50 by 24 nodes.
        m_customGrid = new CustomGrid(origin, m_levelSize.x * sizeGrid.x, m_levelSize.y * sizeGrid.y, m_nodeSize);
        // Only the start room is instantiated, and that happens before the grid is built.
        m_levelRooms[m_roomOrigin].Instantiate(m_roomOrigin);
        m_customGrid.BuildGrid();

        m_currentRoom = m_levelRooms[m_roomOrigin];
        m_hud.miniMap.setVoisin(m_currentRoom);
        m_hud.fullMap.SetMap(m_currentRoom, EDirection.None);

        // The player is placed on the grid while the opening circle runs at the same time.
        StartCoroutine(m_player.SetupObjectOnGrid());
        StartCoroutine(OpenCircle());       
    }

    IEnumerator LoadLevelAndGrid(LevelData levelData)
    {
        //wait Custom Dictionary initialisation
        while (!CustomDictionary.isInitialized)
        {
            yield return null;
        }

        var musicLevel = m_level <= 0 ? 0 : m_level < 3 ? 1 : m_level < 5 ? 2 : m_level < 7 ? 3 : 4;
        m_soundManager.PlayMusic(musicLevel);
        // Size and start room come from the save instead of the generator, so the loaded level
        // keeps its layout.
        m_levelSize = new Vector2Int(levelData.m_levelSize[0], levelData.m_levelSize[1]);
        m_levelRooms = new Dictionary<Vector2Int, InstantiatedRoom>();
        m_roomOrigin = new Vector2Int(levelData.m_originRoomPosition[0], levelData.m_originRoomPosition[1]);

        Texture2D roomLayout = CustomDictionary.GetGlobalRoom(0).m_layout;
        Vector3Int sizeGrid = new Vector3Int(roomLayout.width, roomLayout.height); //Tile grid size

        // j walks the flat coordinate arrays two entries per room. Room 3 reads entries 6 and 7.
        int j = 0;
        for (int i = 0; i < levelData.m_roomDictionaryIndex.Length; ++i)
        {
            // coordinate goes into the InstantiatedRoom, while gridCoordinate is its key in
            // m_levelRooms.
            Vector3Int coordinate = new Vector3Int(levelData.m_roomCoordinates[j], levelData.m_roomCoordinates[j + 1]);
            Vector2Int gridCoordinate = new Vector2Int(levelData.m_roomLevelCoordinates[j], levelData.m_roomLevelCoordinates[j + 1]);
            Room room = CustomDictionary.GetGlobalRoom(levelData.m_roomDictionaryIndex[i]);
            InstantiatedRoom insRoom = new InstantiatedRoom(levelData.m_hasEntranceLeft[i], levelData.m_hasEntranceRight[i],
                                                            levelData.m_hasEntranceUp[i], levelData.m_hasEntranceDown[i],
                                                            coordinate, room);
            insRoom.m_alreadyCleared = levelData.m_roomCLeared[i];
            m_levelRooms.Add(gridCoordinate, insRoom);
            j += 2;
        }

        Vector2 middle = new Vector2((m_levelSize.x - 1) / 2.0f, (m_levelSize.y - 1) / 2.0f);
        Vector2 origin = new Vector2((int)((middle.x - m_roomOrigin.x) * sizeGrid.x), (int)((middle.y - m_roomOrigin.y) * -sizeGrid.y)) * m_nodeSize; //Grid origin, going left to right and down to up
        m_customGrid = new CustomGrid(origin, m_levelSize.x * sizeGrid.x, m_levelSize.y * sizeGrid.y, m_nodeSize);
        m_levelRooms[m_roomOrigin].Instantiate(m_roomOrigin);
        m_customGrid.BuildGrid();

        m_currentRoom = m_levelRooms[m_roomOrigin];

        AppoloArrow app = null;
        // The arrow appears on level 0 and on odd levels: 0, 1, 3 and 5 get one, 2 and 4 do not.
        // -1 is excluded explicitly, since -1 % 2 is -1 and would pass the odd test.
        if ((m_level == 0 || m_level % 2 != 0) && m_level != -1)
        {
            app = Instantiate(CustomDictionary.AppoloArrow(), new Vector2(8.0f, 12.8f), Quaternion.identity).GetComponent<AppoloArrow>();
        }
        
        // With no arrow, app is null and the loop is skipped.
        while(app && !app.m_finished)
        {
            yield return null;
        }

        // Movement is accepted only from this point on.
        levelCreated = true;
        m_gameStarted = true;
        m_hud.miniMap.setVoisin(m_currentRoom);
        m_hud.fullMap.SetMap(m_currentRoom, EDirection.None);
    }

    public Vector2Int GetRoomLevelCoordinate(InstantiatedRoom room)
    {
        // Linear search by reference over the keys. A room not in the level gives (1000, 1000).
        foreach (Vector2Int coordinate in m_levelRooms.Keys)
        {
            if (m_levelRooms[coordinate] == room)
            {
                return coordinate;
            }
        }

        return new Vector2Int(1000, 1000);
    }

    void OnApplicationQuit()
    {
        // Options are saved on every quit. Player and level data are saved only once a level has
        // started.
        SaveSystem.SaveOptions();

        if (!m_gameStarted)
            return;

        SaveSystem.SavePlayer(m_playerStats, m_canContinue);
        SaveSystem.SaveLevel();
    }

    public void NextLevel()
    {
        // The player and camera go back to fixed positions before the next level is built.
        m_player.transform.position = Vector3.zero;
        Camera.main.transform.position = new Vector3(0, 1.6f, -10);
        m_currentRoom.DeInstantiate();
        // The arrow test runs before m_level is increased, so it matches the level being left.
        if ((m_level == 0 || m_level % 2 != 0) && m_level != -1)
        {
            Destroy(FindObjectOfType<AppoloArrow>().gameObject);
        }

        // Leftover collectables are destroyed so none carry over into the new level.
        foreach (CollectableObject item in FindObjectsOfType<CollectableObject>())
        {
            Destroy(item.gameObject);
        }
        levelCreated = false;
        m_level += 1;
        StartCoroutine(BuildLevelAndGrid());
    }

    void RefreshPlayerObserveurs()
    {
        // Called on each click, alongside the skip flag.
        foreach (PlayerObserveur obs in m_observeurs)
        {
            obs.RefreshObs();
        }
    }

    IEnumerator OpenCircle()
    {
        // The radius shrinks by 100 per second, so a weight of 100 closes in about one second
        // after this half-second pause.
        yield return new WaitForSeconds(0.5f);

        var radius = m_circle.GetBlendShapeWeight(0);
        while (radius >= 0)
        {
            // Set false again every frame, so a quit during the animation saves only the options.
            m_gameStarted = false;
            m_circle.SetBlendShapeWeight(0, radius);
            radius -= 100 * Time.deltaTime;
            yield return null;
        }

        AppoloArrow app = null;
        if ((m_level == 0 || m_level % 2 != 0) && m_level != -1)
        {
            app = Instantiate(CustomDictionary.AppoloArrow(), new Vector2(8.0f, 12.8f), Quaternion.identity).GetComponent<AppoloArrow>();
        }
        else
        {
            // Without an arrow, inputs are enabled here. On arrow levels this line is skipped.
            m_player.m_receiveInputs = true;
        }
        
        while (app && !app.m_finished)
        {
            yield return null;
        }

        // Both flags are set only after the animation, and the arrow if there is one, has
        // finished.
        levelCreated = true;
        m_gameStarted = true;
    }

    #endregion
}
