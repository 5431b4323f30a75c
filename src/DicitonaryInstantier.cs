/*
 * Hands every inspector-assigned room, tile, prefab, sprite and colour to the static
 * CustomDictionary initializers in a single Awake pass, and then raises
 * CustomDictionary.isInitialized. Because this happens in Awake, the registries are filled before
 * any Start method runs in the same scene load. Several initializers receive arrays built inline,
 * so the order of elements in those arrays fixes which asset lands at which position.
 */
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

public class DicitonaryInstantier : MonoBehaviour
{
    [Header("Special Rooms")]
    public Room m_emptyRoom;
    public Room m_nextStageRoom;
    public Room m_shopRoom;
    public Room m_mrBombRoom;
    public Room m_mrOeilRoom;
    public Room m_charonBottom;
    public Room m_charonTuto;
    public Room m_skeletonTutorial;
    public Room m_passTutorial;
    public Room[] m_bossRooms;
    public Room m_testRoom;

    [Header("Other rooms")]
    public Room[] m_roomsFloor1;
    public Room[] m_roomsFloor2;
    public Room[] m_roomsFloor3;
    public Room[] m_roomsFloor4;
    public Room[] m_roomsFloor5;

    [Header("RuleTiles References")]
    public RuleTile[] m_groundTile;
    public RuleTile[] m_pitTile;

    [Header("Wall Tiles References")]
    public Tile[] m_denialWallTiles;
    public Tile[] m_angerWallTiles;
    public Tile[] m_bargainWallTiles;
    public Tile[] m_depressionWallTiles;
    public Tile[] m_acceptationWallTiles;

    [Header("Instantiable objects")]
    public GameObject m_nextStage;
    public GameObject m_shop;
    public GameObject m_mrBomb;
    public GameObject m_mrOeil;
    public GameObject m_charon;
    public GameObject m_rockObject;
    public GameObject m_mirrorObject;
    public GameObject m_trapObject;
    public GameObject m_spikeObject;
    public GameObject m_appoloArrow;
    public GameObject[] m_doorObjects;

    [Header("Enemies prefabs")]
    public GameObject[] m_enemies;
    public GameObject[] m_bosses;
    public GameObject m_emptyEnemy;

    [Header("Pickups prefab")]
    public GameObject m_heart;
    public GameObject m_obole;
    public GameObject m_note;

    [Header("Effects prefabs")]
    public GameObject m_flyEffect;
    public GameObject m_healEffect;
    public GameObject m_cashEffect;
    public GameObject m_hideEffect;
    public GameObject m_angryEffect;
    public GameObject m_timeEffect;
    public GameObject m_noteEffect;
    public GameObject m_strongEffect;
    public GameObject m_bombEffect;
    public GameObject m_heartlossEffect;

    [Header("Image for tutorial")]
    public GameObject m_spriteHolder;
    public Sprite m_movement;
    public Sprite m_music;
    public Sprite m_mirror;
    public Sprite m_interraction;
    public Sprite m_wait;

    [Header("Room Layout Colors")]
    public Color m_groundColor;
    public Color m_pitColor;
    public Color m_wallColor;
    public Color m_rockColor;
    public Color m_mirrorColor;
    public Color m_doorColor;
    public Color m_trapColor;
    public Color m_spikeColor;


    private void Awake()
    {
        // Collects the five per-floor arrays into one jagged array, so a floor is found by a
        // zero-based index. For example, index 2 holds m_roomsFloor3.
        Room[][] allrooms = new Room[5][];

        // Assigner chaque tableau séparément
        allrooms[0] = m_roomsFloor1;
        allrooms[1] = m_roomsFloor2;
        allrooms[2] = m_roomsFloor3;
        allrooms[3] = m_roomsFloor4;
        allrooms[4] = m_roomsFloor5;

        // Passes the special rooms as separate arguments and passes the regular rooms as the
        // floor-indexed jagged array built above.
        CustomDictionary.InitializeRoomDictionary(m_emptyRoom, m_nextStageRoom, m_shopRoom, m_mrBombRoom, m_mrOeilRoom, m_charonBottom, m_charonTuto, m_skeletonTutorial, m_passTutorial, allrooms, m_testRoom);
        CustomDictionary.InitializeBossRooms(m_bossRooms);
        CustomDictionary.InitializeTilesDictionary(m_groundTile, m_pitTile);
        CustomDictionary.InitializeWallsDictionary(m_denialWallTiles, m_angerWallTiles, m_bargainWallTiles, m_depressionWallTiles, m_acceptationWallTiles);
        CustomDictionary.InitializeSpecialRoomObjectsDictionary(m_nextStage, m_shop, m_mrBomb, m_mrOeil, m_charon);
        // The ten effect prefabs go in as one array. Reordering this list changes which effect
        // sits at each position.
        CustomDictionary.InitializeEffectsDictionary( new GameObject[] { m_flyEffect, m_healEffect, m_cashEffect, m_hideEffect, m_angryEffect, m_timeEffect, m_noteEffect, m_strongEffect , m_bombEffect, m_heartlossEffect});
        // Rocks, mirrors, traps, spikes and the arrow go in as one array in this fixed order. Door
        // prefabs are passed separately as their own array.
        CustomDictionary.InitializeInstantiableObjectsDictionary( new GameObject[] { m_rockObject, m_mirrorObject, m_trapObject, m_spikeObject, m_appoloArrow }, m_doorObjects);
        // m_emptyEnemy is passed alongside the enemy prefab array.
        CustomDictionary.InitializeEnemiesDictionary(m_enemies, m_emptyEnemy);
        CustomDictionary.InitializeBossDictionary(m_bosses);
        // Pickups are passed in the order heart, obole, note.
        CustomDictionary.InitializePickupDictionary(new GameObject[] { m_heart, m_obole, m_note});
        // This is the only initializer called without arguments from here.
        CustomDictionary.InitializePartitionDictionary();
        CustomDictionary.InitializeTutorialSprite(m_spriteHolder, m_movement, m_music, m_mirror, m_interraction, m_wait);
        // The eight layout colours are passed in this order: ground, pit, wall, rock, mirror,
        // door, trap, spike. This order fixes their positions in the array.
        CustomDictionary.InitializeColorDictionary(new Color[] {m_groundColor, m_pitColor, m_wallColor, m_rockColor, m_mirrorColor, m_doorColor, m_trapColor, m_spikeColor});
        // The flag is raised last, after every initializer above has run.
        CustomDictionary.isInitialized = true;
    }


}
