/*
 * Builds the Game scene out of the game's own components: managers, the player, the tilemap,
 * camera, fade, HUD, dialogue box, pause menu and shop, plus every prefab the scripts instantiate.
 * Prefabs are children of an inactive holder, so they exist only as templates. BuildDictionary
 * fills DicitonaryInstantier with room assets read from JSON, with tiles, spawnables, enemies and
 * effects. The order of steps carries dependencies. The holder must exist before any Prefab call,
 * the layout colours before any room loads, and the mirror prefab before the enemies. Sorting
 * orders, from 0 for floor traps to 5 for the warning mark, decide which sprite the console grid
 * prints in a shared cell.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

/// <summary>The Game scene: managers, the player, the tilemap, the HUD and every prefab the scripts instantiate.</summary>
public static partial class Scenes
{
    /// <summary>The melodies in CustomDictionary's order, by the names their plots carry.</summary>
    static readonly string[] s_melodies = { "DrapDeNyx", "AmourPers", "ErebeSeren", "RockDetonnant", "HerculeLam", "AilesPegase", "CresusMur", "Gammes", "FutUnTemps", "Degrader" };

    /// <summary>Holder of the scene's prefabs: inactive, so they never run.</summary>
    static Transform s_prefabs;

    /// <summary>
    /// Parents the new object under s_prefabs, which BuildGame sets first; an object made here
    /// before that would be an active root object instead of a dormant template.
    /// </summary>
    static GameObject Prefab(string name) => Obj(name, s_prefabs);

    /// <summary>
    /// A null sprite name leaves the renderer without a sprite, as EmptyEnemy and SpriteHolder use.
    /// The order sets sortingOrder, and ConsolePlayer's grid prints the highest order in a cell,
    /// with ties going to the renderer listed later. Players at 3 therefore show over enemies at 2,
    /// and effects at 4 show over both.
    /// </summary>
    static SpriteRenderer Art(GameObject go, string sprite, int order = 1)
    {
        var renderer = go.AddComponent<SpriteRenderer>();
        renderer.sprite = sprite == null ? null : new Sprite(sprite);
        renderer.sortingOrder = order;
        return renderer;
    }

    /// <summary>One sprite a stage.</summary>
    static Sprite[] Stages(string sprite) => Enumerable.Range(1, 5).Select(i => new Sprite(sprite + " " + i)).ToArray();

    /// <summary>
    /// Creates a template under the prefab holder, adds the T component and hands it the
    /// SpriteRenderer made by Art, so each spawnable draws through its own m_spriteRenderer.
    /// </summary>
    static T Spawnable<T>(string name, string sprite, int order = 1) where T : Spawnable
    {
        GameObject go = Prefab(name);
        var s = go.AddComponent<T>();
        s.m_spriteRenderer = Art(go, sprite, order);
        return s;
    }

    /// <summary>
    /// Enemies draw at order 2, over the ground and traps but under the player, and get an Animator
    /// with no clips added here.
    /// </summary>
    static T Enemy<T>(string name, string sprite) where T : Enemy
    {
        var enemy = Spawnable<T>(name, sprite, 2);
        enemy.gameObject.AddComponent<Animator>();
        return enemy;
    }

    /// <summary>
    /// The same as Enemy with m_isBoss set; BuildEnemies also uses it for the tutorial's
    /// placeholder enemy.
    /// </summary>
    static T Boss<T>(string name, string sprite) where T : Enemy
    {
        var boss = Enemy<T>(name, sprite);
        boss.m_isBoss = true;
        return boss;
    }

    static void BuildGame()
    {
        // The holder goes inactive before anything is parented to it, so no template's component
        // runs in this scene.
        s_prefabs = Obj("Prefabs").transform;
        s_prefabs.gameObject.SetActive(false);

        var gm = Obj("GameManager").AddComponent<GameManager>();
        // 1.6 is the node unit that the tilemap offset of -0.8 (half a node) and the camera's y of
        // 1.6 (one node) are measured in; changing one means changing the others.
        gm.m_nodeSize = 1.6f;
        // The note prefab is a UI Image under the prefab holder, not a sprite-renderer spawnable
        // like the dictionary's m_note.
        gm.note_prefab = Img(s_prefabs, "Note", new Sprite("note")).gameObject;
        gm.pointExclamation = Prefab("PointExclamation");
        Art(gm.pointExclamation, "! warning", 5);
        gm.deathSprite = new Sprite("% dead");

        // The dictionary, with all rooms and prefabs, is complete before the player and the HUD
        // are created.
        BuildDictionary();

        GameObject player = Obj("Player");
        var controller = player.AddComponent<BasicCharController>();
        player.AddComponent<PlayerStats>();
        // The StatePlayer component sits on the player object itself and is handed to the
        // controller as its view.
        controller.m_state_view = player.AddComponent<StatePlayer>();
        var playerAnimator = player.AddComponent<Animator>();
        // Invisible and Visible share the Invis parameter and are told apart by its value, true or
        // false, each showing its own sprite.
        playerAnimator.AddClip("Invisible", "Invis", true, 0.5f, sprite: new Sprite("i Orpheus, invisible"));
        playerAnimator.AddClip("Visible", "Invis", false, 0.5f, sprite: new Sprite("@ Orpheus"));
        // The death clip's animation event is what reaches the game over.
        playerAnimator.AddClip("Death", "IsDead", true, 1f, "GameOver", sprite: new Sprite("% Orpheus, dead"));
        // Order 3 puts Orpheus above enemies and pickups in the same cell, but under effects at 4.
        controller.m_spriteRenderer = Art(player, "@ Orpheus", 3);

        // Offset so tiles centre on nodes.
        Obj("Tilemap").AddComponent<Tilemap>().transform.position = new Vector3(-0.8f, -0.8f, 0);
        Obj("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 1.6f, -10);
        Obj("Circle").AddComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(0, 100);
        BlackFade(Canvas("Fade").transform);
        Obj("EventSystem").AddComponent<EventSystem>();

        // The map panel comes back through the out parameter because the HUD's FullMap draws into
        // it while the pause menu shows and hides it.
        HUD hud = BuildHud(out GameObject map);
        hud.uiDialogue = BuildDialogue();
        // Built before the shop, so that on Escape the pause menu sees the shop's pause first.
        BuildPauseMenu(map, hud.miniMap.gameObject);
        BuildShop();
    }

    /// <summary>The fade: out when the scene starts (then hidden), in on the FadeIn trigger.</summary>
    static void BlackFade(Transform canvas)
    {
        // The black image lives on its own Fade canvas, built separately from the HUD.
        Image black = Img(canvas, "BlackFade");
        black.gameObject.AddComponent<BlackFade>();
        // FadeOut has no parameter and FadeIn waits on the FadeIn parameter. Their events,
        // Deactivate and Reactivate, are the names the BlackFade component must provide.
        black.gameObject.AddComponent<Animator>()
            .AddClip("FadeOut", null, null, 1f, "Deactivate")
            .AddClip("FadeIn", "FadeIn", true, 1f, "Reactivate");
    }

    static void BuildDictionary()
    {
        var dict = Obj("DicitonaryInstantier").AddComponent<DicitonaryInstantier>();
        // LoadRoom paints each room's layout pixels by reading these fields through
        // s_layoutColours, so all eight must be set before the first Load below.
        dict.m_groundColor = Color.white;
        dict.m_pitColor = Color.black;
        dict.m_wallColor = Color.blue;
        dict.m_rockColor = Color.gray;
        dict.m_mirrorColor = new Color(0, 1, 1);
        dict.m_doorColor = Color.red;
        dict.m_trapColor = new Color(1, 1, 0);
        dict.m_spikeColor = new Color(1, 0, 1);

        // A local function capturing dict, so every room is painted with this instantier's
        // colours.
        Room Load(string name) => LoadRoom(name, dict);
        dict.m_emptyRoom = Load("Empty");
        dict.m_nextStageRoom = Load("NextStage");
        dict.m_shopRoom = Load("Shop");
        dict.m_mrBombRoom = Load("MrBomb");
        dict.m_mrOeilRoom = Load("MrOeil");
        dict.m_charonBottom = Load("CharonBottom");
        dict.m_charonTuto = Load("CharonTuto");
        dict.m_skeletonTutorial = Load("SkeletonTutorial");
        dict.m_passTutorial = Load("PassTutorial");
        // Gives Boss1 to Boss4, in that order, as m_bossRooms[0] to [3].
        dict.m_bossRooms = Enumerable.Range(1, 4).Select(i => Load("Boss" + i)).ToArray();
        // Finds every Rooms/FloorN_*.json file. Sorting by name gives a fixed order, since
        // Directory.GetFiles promises none, but it is string order: Floor1_10 comes before
        // Floor1_2. A floor with no matching files gives an empty array.
        Room[] Floor(int i) => Directory.GetFiles(AssetPath("Rooms"), "Floor" + i + "_*.json").OrderBy(f => f)
            .Select(f => Load(Path.GetFileNameWithoutExtension(f))).ToArray();
        dict.m_roomsFloor1 = Floor(1);
        dict.m_roomsFloor2 = Floor(2);
        dict.m_roomsFloor3 = Floor(3);
        dict.m_roomsFloor4 = Floor(4);
        dict.m_roomsFloor5 = Floor(5);

        // Ground and pit are RuleTiles with one per stage (". ground 1" to ". ground 5");
        // LoadRoom's text names like "ground" map to tile names only through these strings.
        dict.m_groundTile = Enumerable.Range(1, 5).Select(i => Tile<RuleTile>(". ground " + i)).ToArray();
        dict.m_pitTile = Enumerable.Range(1, 5).Select(i => Tile<RuleTile>("~ pit " + i)).ToArray();
        // Each of the five stage sets has sixteen wall tiles, numbered 0 to 15, all printing as
        // '#' in the grid.
        Tile[] Walls(string stage) => Enumerable.Range(0, 16).Select(i => Tile<Tile>("# " + stage + " wall " + i)).ToArray();
        dict.m_denialWallTiles = Walls("denial");
        dict.m_angerWallTiles = Walls("anger");
        dict.m_bargainWallTiles = Walls("bargain");
        dict.m_depressionWallTiles = Walls("depression");
        dict.m_acceptationWallTiles = Walls("acceptation");

        dict.m_nextStage = Spawnable<NextStage>("NextStage", "E exit").gameObject;
        // The base "E exit" sprite from Spawnable shows until the NextStage component swaps in a
        // stage sprite from m_sprites.
        dict.m_nextStage.GetComponent<NextStage>().m_sprites = Stages("E exit");
        dict.m_shop = Spawnable<Marchand>("Marchand", "$ merchant", 2).gameObject;
        // Sellers are kept as plain GameObjects, with their art on a child made by Seller.
        dict.m_mrBomb = Seller<MrBomb>("MrBomb", "B Mr Bomb");
        dict.m_mrOeil = Seller<MrOeil>("MrOeil", "e Mr Oeil");
        dict.m_charon = Spawnable<Charon>("Charon", "C Charon", 2).gameObject;
        var rock = Spawnable<Rock>("Rock", "O rock");
        rock.m_sprites = Stages("O rock");
        dict.m_rockObject = rock.gameObject;
        // The mirror prefab must be stored before BuildEnemies, whose MirrorSkeleton takes
        // dict.m_mirrorObject.
        dict.m_mirrorObject = Mirror();
        // Traps and spikes draw at order 0, under anything that stands on them.
        var trap = Spawnable<Trappe>("Trappe", "= trapdoor", 0);
        trap.gameObject.AddComponent<Animator>();
        trap.m_inactive = Stages("= trapdoor");
        trap.m_open = Stages("v open trapdoor");
        dict.m_trapObject = trap.gameObject;
        var spike = Spawnable<Pic>("Pic", ", spikes", 0);
        spike.gameObject.AddComponent<Animator>();
        spike.m_inactive = Stages(", spikes");
        spike.m_aboutToGetOut = Stages("; spikes rising");
        spike.m_getOut = Stages("^ spikes out");
        dict.m_spikeObject = spike.gameObject;
        dict.m_appoloArrow = Spawnable<AppoloArrow>("AppoloArrow", "A Apollo's arrow", 2).gameObject;
        // Builds five separate door prefabs, Door0 to Door4, each with Open and Closed clips
        // picked by the IsOpen bool.
        dict.m_doorObjects = Enumerable.Range(0, 5).Select(i =>
        {
            var door = Spawnable<Door>("Door" + i, "D door");
            door.gameObject.AddComponent<Animator>()
                .AddClip("Open", "IsOpen", true, 0.3f, sprite: new Sprite("d open door"))
                .AddClip("Closed", "IsOpen", false, 0.3f, sprite: new Sprite("D door"));
            return door.gameObject;
        }).ToArray();

        // Runs after the mirror and the sellers are in place, and before the pickups and effects.
        BuildEnemies(dict);

        dict.m_heart = Spawnable<Coeur>("Coeur", "h heart").gameObject;
        dict.m_obole = Spawnable<Obole>("Obole", "c obole").gameObject;
        dict.m_note = Spawnable<Note>("Note", "n note").gameObject;

        // Effects draw at order 4, above the player. Their single Play clip has no parameter and
        // ends in the DestroyMe event, so each copy removes itself after one second.
        GameObject Effect(string name, string sprite)
        {
            GameObject effect = Prefab(name);
            effect.AddComponent<InstantEffect>();
            Art(effect, sprite, 4);
            effect.AddComponent<Animator>().AddClip("Play", null, null, 1f, "DestroyMe");
            return effect;
        }
        dict.m_flyEffect = Effect("FlyEffect", "w wings");
        dict.m_healEffect = Effect("HealEffect", "+ heal");
        dict.m_cashEffect = Effect("CashEffect", "$ cash");
        dict.m_hideEffect = Effect("HideEffect", "i hide");
        dict.m_angryEffect = Effect("HeDoBeCrazy_Effect", "q confused");
        dict.m_timeEffect = Effect("ZawarudoEffect", "t stopped");
        dict.m_noteEffect = Effect("NoteEffect", "g scale");
        dict.m_strongEffect = Effect("StrongEffect", "u strong");
        dict.m_bombEffect = Effect("BombEffect", "X boom");
        dict.m_heartlossEffect = Effect("HeartLossEffect", "- lost heart");

        // The sprite holder starts with an empty renderer at order 0; the five hint sprites below
        // are assigned to dict for it to show.
        dict.m_spriteHolder = Prefab("SpriteHolder");
        dict.m_spriteHolder.AddComponent<SpriteHolder>();
        Art(dict.m_spriteHolder, null, 0);
        dict.m_movement = new Sprite("< hint: arrows move");
        dict.m_music = new Sprite("j hint: Space plays the lyre");
        dict.m_mirror = new Sprite("y hint: walk into a mirror to turn it");
        dict.m_interraction = new Sprite("r hint: walk into someone to talk");
        dict.m_wait = new Sprite("z hint: Ctrl waits");
    }

    /// <summary>
    /// Unlike Spawnable, the art goes on a child object named Sprite, at order 2, and the
    /// component's m_spriteRenderer is not assigned here.
    /// </summary>
    static GameObject Seller<T>(string name, string sprite) where T : Spawnable
    {
        GameObject seller = Prefab(name);
        seller.AddComponent<T>();
        Art(Obj("Sprite", seller.transform), sprite, 2);
        return seller;
    }

    /// <summary>
    /// Makes four clips, Turn0 to Turn3, each chosen by the int parameter State and showing its own
    /// glyph. For example, State 2 shows "| mirror", so the grid's first character reflects the
    /// mirror's turn.
    /// </summary>
    static GameObject Mirror()
    {
        var mirror = Spawnable<Mirror>("Mirror", "- mirror");
        var animator = mirror.gameObject.AddComponent<Animator>();
        string[] glyphs = { "- mirror", "/ mirror", "| mirror", "\\ mirror" };
        for (int i = 0; i < glyphs.Length; i++) animator.AddClip("Turn" + i, "State", i, 0.1f, sprite: new Sprite(glyphs[i]));
        return mirror.gameObject;
    }

    /// <summary>The enemies in EEnemyType order, the bosses in EBossType order, and the tutorial's placeholder.</summary>
    static void BuildEnemies(DicitonaryInstantier dict)
    {
        // A single slash template is shared as the effet of every melee enemy built below.
        var slashPrefab = Prefab("Slash");
        var slash = slashPrefab.AddComponent<EffetAttack>();
        Art(slashPrefab, "x slash", 4);
        // Projectiles draw at order 4 on their own prefab, and the component is returned typed as
        // Projectile so the Ranged helper takes any kind.
        Projectile Shot<T>(string name, string sprite) where T : Projectile
        {
            GameObject go = Prefab(name);
            Art(go, sprite, 4);
            return go.AddComponent<T>();
        }
        // One fireball template serves the Skeleton and Cerbere. One laser serves the Observeur,
        // the SuperObserveur, Medusa and the MirrorSkeleton.
        Projectile fireball = Shot<GreenFireBall>("GreenFireBall", "f fireball");
        Projectile laser = Shot<Laser>("Laser", "l laser");
        T Melee<T>(string name, string sprite) where T : EnemyMelee { var e = Enemy<T>(name, sprite); e.effet = slash; return e; }
        T Ranged<T>(string name, string sprite, Projectile p) where T : EnnemiDistance { var e = Enemy<T>(name, sprite); e.projectile = p; return e; }

        dict.m_enemies = new GameObject[]
        {
            Ranged<EnnemiDistance>("Skeleton", "S skeleton", fireball).gameObject,
            Melee<Zombie>("Zombie", "Z zombie").gameObject,
            Ranged<Observeur>("Observeur", "V observer", laser).gameObject,
            Ranged<SuperObserveur>("SuperObserveur", "W super observer", laser).gameObject,
            Melee<Bat>("Bat", "b bat").gameObject,
            Melee<BlackHole>("BlackHole", "0 black hole").gameObject,
            Melee<Statue>("Statue", "T statue").gameObject,
            Melee<Sword>("Sword", "k sword").gameObject,
            Melee<Bombe>("Bombe", "* bomb").gameObject,
            Melee<BombeAPied>("BombeAPied", "& walking bomb").gameObject,
            Enemy<Shadow>("Shadow", "? shadow").gameObject,
        };

        // The Minotaure gets the Bombe prefab, and Cerbere gets the Statue and Sword prefabs.
        // Because these are taken from m_enemies, those entries must exist first.
        var minotaure = Boss<Minotaure>("Minotaure", "M Minotaur");
        minotaure.m_bombe = dict.m_enemies[(int)EEnemyType.Bombe];
        var cerbere = Boss<Cerbere>("Cerbere", "K Cerberus");
        cerbere.projectile = fireball;
        cerbere.m_statue = dict.m_enemies[(int)EEnemyType.Statue];
        cerbere.m_sword = dict.m_enemies[(int)EEnemyType.Sword];
        var medusa = Boss<Medusa>("Medusa", "G Medusa");
        medusa.projectile = laser;
        // The MirrorSkeleton is not in m_enemies; it exists only as Medusa's m_mirrorSkeleton and
        // carries the dictionary's mirror prefab.
        var mirrorSkeleton = Ranged<MirrorSkeleton>("MirrorSkeleton", "s mirror skeleton", laser);
        mirrorSkeleton.m_mirror = dict.m_mirrorObject;
        medusa.m_mirrorSkeleton = mirrorSkeleton.gameObject;
        var hades = Boss<Hades>("Hades", "H Hades");
        hades.zombiePrefab = dict.m_enemies[(int)EEnemyType.Zombie];
        hades.squelettePrefab = dict.m_enemies[(int)EEnemyType.Skeleton];
        hades.batPrefab = dict.m_enemies[(int)EEnemyType.Bat];
        dict.m_bosses = new[] { minotaure.gameObject, cerbere.gameObject, medusa.gameObject, hades.gameObject };

        // A boss, so EndTurn's lone-enemy rule leaves it to the lyre; it has no sprite.
        dict.m_emptyEnemy = Boss<EmptyEnemy>("EmptyEnemy", null).gameObject;
    }

    /// <summary>
    /// Maps each layout character to a DicitonaryInstantier colour field. The colour is read with
    /// GetValue when a room loads, so the values set in BuildDictionary apply. A character missing
    /// from this map, other than the space LoadRoom handles itself, throws a KeyNotFoundException.
    /// </summary>
    static readonly Dictionary<char, FieldInfo> s_layoutColours = new Dictionary<char, FieldInfo>
    {
        ['.'] = typeof(DicitonaryInstantier).GetField("m_groundColor"),
        ['~'] = typeof(DicitonaryInstantier).GetField("m_pitColor"),
        ['#'] = typeof(DicitonaryInstantier).GetField("m_wallColor"),
        ['O'] = typeof(DicitonaryInstantier).GetField("m_rockColor"),
        ['/'] = typeof(DicitonaryInstantier).GetField("m_mirrorColor"),
        ['D'] = typeof(DicitonaryInstantier).GetField("m_doorColor"),
        ['='] = typeof(DicitonaryInstantier).GetField("m_trapColor"),
        ['^'] = typeof(DicitonaryInstantier).GetField("m_spikeColor"),
    };

    /// <summary>
    /// A second view of the same JSON. JsonUtility fills only the fields a type declares, so Room
    /// ignores rows and RoomFile takes only rows.
    /// </summary>
    class RoomFile { public string[] rows; }

    /// <summary>A Room asset: its own fields from the file, its layout drawn from the rows (top row first), then OnValidate as the editor ran it.</summary>
    static Room LoadRoom(string name, DicitonaryInstantier dict)
    {
        // Reads Assets/Rooms/<name>.json beside the executable.
        string json = File.ReadAllText(AssetPath(Path.Combine("Rooms", name + ".json")));
        var room = JsonUtility.FromJson<Room>(json);
        room.name = name;
        string[] rows = JsonUtility.FromJson<RoomFile>(json).rows;
        // The width comes from the first row and the height from the row count; an empty rows
        // array throws at rows[0].
        room.m_layout = new Texture2D(rows[0].Length, rows.Length);
        // Texture rows count up from the bottom, so text row r goes to y = rows.Length - 1 - r. In
        // a 9-row room, the top line lands on y = 8.
        for (int r = 0; r < rows.Length; r++)
            for (int x = 0; x < rows[r].Length; x++)
                room.m_layout.SetPixel(x, rows.Length - 1 - r, rows[r][x] == ' ' ? Color.clear : (Color)s_layoutColours[rows[r][x]].GetValue(dict));
        // OnValidate is non-public, so it is reached by reflection. It runs only after the layout
        // texture is fully painted.
        typeof(Room).GetMethod("OnValidate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(room, null);
        // Set after OnValidate, from the length of the enemy type list that the JSON filled.
        room.m_enemiesCount = room.m_enemiesType.Length;
        return room;
    }

    /// <summary>
    /// The tile's name is its sprite name. A Tile gets it as sprite and a RuleTile as
    /// m_DefaultSprite, the two fields the console grid reads to print a cell's first character.
    /// </summary>
    static T Tile<T>(string sprite) where T : TileBase
    {
        var tile = ScriptableObject.CreateInstance<T>();
        tile.name = sprite;
        if (tile is Tile t) t.sprite = new Sprite(sprite);
        if (tile is RuleTile rule) rule.m_DefaultSprite = new Sprite(sprite);
        return tile;
    }

    static HUD BuildHud(out GameObject map)
    {
        GameObject canvas = Canvas("HUD");
        var hud = canvas.AddComponent<HUD>();
        Transform t = canvas.transform;
        // Full and empty hearts are separate images, three of each.
        hud.vie1 = Img(t, "vie1"); hud.vie2 = Img(t, "vie2"); hud.vie3 = Img(t, "vie3");
        hud.vieVide1 = Img(t, "vieVide1"); hud.vieVide2 = Img(t, "vieVide2"); hud.vieVide3 = Img(t, "vieVide3");
        hud.m_nbOboles = Text(t, "Oboles", "0");

        hud.miniMap = Obj("MiniMap", t).AddComponent<MiniMap>();
        // Makes nine images, Case0 to Case8, under the minimap, passed to MiniMap as a list.
        hud.miniMap.cases = Enumerable.Range(0, 9).Select(i => Img(hud.miniMap.transform, "Case" + i).gameObject).ToList();

        // FullMap runs on the HUD; what it draws sits on the map panel that the pause menu shows.
        var full = hud.fullMap = Obj("FullMap", t).AddComponent<FullMap>();
        map = Obj("Map", t);
        full.mapHolder = Obj("MapHolder", map.transform);
        // The room and token templates are UI Images under the inactive prefab holder. The player
        // indicator, by contrast, is a live child of the map holder.
        full.roomPrefab = Img(s_prefabs, "MapRoom").gameObject;
        full.visitedImage = new Sprite("visited");
        full.notVisitedImage = new Sprite("unvisited");
        full.playerIndicator = Img(full.mapHolder.transform, "PlayerIndicator").gameObject;
        full.heartTokenPrefab = Img(s_prefabs, "HeartToken").gameObject;
        full.noteTokenPrefab = Img(s_prefabs, "NoteToken").gameObject;
        full.cashTokenPrefab = Img(s_prefabs, "CashToken").gameObject;
        full.stairsTokenPrefab = Img(s_prefabs, "StairsToken").gameObject;
        full.shopTokenPrefab = Img(s_prefabs, "ShopToken").gameObject;
        // The map panel starts hidden; only the pause menu, which receives it, shows it.
        map.SetActive(false);

        Transform partitions = Obj("Partitions", t).transform;
        // Builds one partition per melody, in s_melodies order. Each gets a plot whose m_name is
        // the melody name and a Notes holder for its note images.
        foreach (string melody in s_melodies)
        {
            Image image = Img(Obj(melody, partitions).transform, "Partition", new Sprite(melody));
            // Degrader gets PartitionBoss, which must derive from partitionPlot to fit this
            // variable, and skips the gauge via the continue below.
            partitionPlot plot = melody == "Degrader" ? image.gameObject.AddComponent<PartitionBoss>() : image.gameObject.AddComponent<partitionPlot>();
            plot.m_name = melody;
            plot.hud = hud;
            plot.boiteANotes = Obj("Notes", image.transform);
            if (melody == "Degrader") continue;
            Image jauge = Img(image.transform, "Jauge");
            ((RectTransform)Obj("Steps", jauge.transform).transform).sizeDelta = new Vector2(20, 90);
            // Every non-Degrader partition gets a Jauge image with a 20 by 90 Steps child as its
            // gauge.
            plot.jauge = jauge.gameObject;
        }
        return hud;
    }

    static UIDialogue BuildDialogue()
    {
        GameObject canvas = Canvas("UIDialogue");
        var dialogue = canvas.AddComponent<UIDialogue>();
        Transform t = canvas.transform;
        Img(t, "Fond");
        // Skip is an image nested in BackgroundText.
        Img(Img(t, "BackgroundText").transform, "Skip");
        // The left portrait is fixed to Orpheus; only the right one, m_imageNPC, is handed to
        // UIDialogue.
        Img(t, "FirstCharacter", new Sprite("Orpheus"));
        dialogue.m_imageNPC = Img(t, "SecondCharacter");
        dialogue.m_dialogueText = Text(t, "DialogueText", "");
        dialogue.m_choice1 = Text(t, "Choice1", "");
        dialogue.m_choice2 = Text(t, "Choice2", "");
        return dialogue;
    }

    static void BuildShop()
    {
        GameObject canvas = Canvas("UIMarchand");
        var shop = canvas.AddComponent<UIMarchand>();
        Transform articles = Obj("FondArticles", canvas.transform).transform;
        // The price is only written into the NbOboles text; nothing here passes it to UIMarchand,
        // and the buttons get no listener.
        Button Article(string name, string label, int price)
        {
            Button button = Btn(articles, name, label, null);
            Transform prix = Obj("Prix", button.transform).transform;
            Text(prix, "NbOboles", price.ToString());
            Img(prix, "Obole");
            return button;
        }
        // Prices shown are 3 for a heart, 2 to recharge and 5 for a melody.
        shop.article1 = Article("Article1", "A heart", 3);
        shop.article2 = Article("Article2", "Recharge the melodies", 2);
        shop.article3 = Article("Article3", "A melody", 5);
        shop.quit = Btn(canvas.transform, "QuitShopButton", "Leave", null);

        Transform infos = Obj("InfosJoueur", Obj("FondJoueur", canvas.transform).transform).transform;
        shop.vie1 = Img(infos, "vie1"); shop.vie2 = Img(infos, "vie2"); shop.vie3 = Img(infos, "vie3");
        shop.vieVide1 = Img(infos, "vieVide1"); shop.vieVide2 = Img(infos, "vieVide2"); shop.vieVide3 = Img(infos, "vieVide3");
        shop.m_nbOboles = Text(infos, "Oboles", "0");
        Transform partitions = Obj("Partitions", infos).transform;
        // The shop's partitions are bare images with gauges and no partitionPlot, unlike the
        // HUD's.
        foreach (string melody in s_melodies)
            Img(Img(Obj(melody, partitions).transform, "Partition", new Sprite(melody)).transform, "Jauge");

        // Flottant holds an empty amount text beside an obole image.
        shop.m_flottant = Obj("Flottant", canvas.transform);
        Text(shop.m_flottant.transform, "Montant", "");
        Img(shop.m_flottant.transform, "Obole");
    }

    static void BuildPauseMenu(GameObject map, GameObject miniMap)
    {
        GameObject canvas = Canvas("PauseMenu");
        var pause = canvas.AddComponent<PauseMenu>();
        pause.map = map;
        pause.miniMap = miniMap;
        // The Pause button is the only live control at first; all the panels below start inactive.
        pause.menuButton = Btn(canvas.transform, "PauseButton", "Pause", pause.Pause).gameObject;
        pause.pauseMenuUI = Obj("PauseMenuUI", canvas.transform);
        pause.mainMenu = Obj("MainPanel", pause.pauseMenuUI.transform);
        Btn(pause.mainMenu.transform, "ResumeButton", "Resume", pause.Resume);
        Btn(pause.mainMenu.transform, "OptionsButton", "Options", pause.SwitchOption);
        Btn(pause.mainMenu.transform, "RestartButton", "Restart", pause.Restart);
        Btn(pause.mainMenu.transform, "QuitToMenuButton", "Quit", pause.QuitGame);
        pause.optionMenu = Obj("OptionPanel", pause.pauseMenuUI.transform);
        // PauseMenu is passed as a Menu, so it gets the same three slider names as the main menu.
        OptionSliders(pause, pause.optionMenu.transform);
        Btn(pause.optionMenu.transform, "BackButton", "Back", pause.SwitchMain);
        pause.optionMenu.SetActive(false);
        pause.pauseMenuUI.SetActive(false);
    }
}
