using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Full map of rooms in grid coordinates, with (0,0) as the first room of each run.
/// </summary>
public class FullMap : MonoBehaviour
{
    // on crée notre map que on remplit a chaque fois qu'on recommence

    // dictionnaire qui map les positions des rooms et les images des rooms sur les images de rooms
    Dictionary<Vector2Int, GameObject> map = new Dictionary<Vector2Int, GameObject>();
    Dictionary<Vector2Int, GameObject> tokens = new Dictionary<Vector2Int, GameObject>();

    Vector2Int currentPos = new Vector2Int(0, 0);

    GameManager gameManager;
    public GameObject roomPrefab; // prefab de room
    public Sprite visitedImage;
    public Sprite notVisitedImage; // image qui signifie que la room est visitée ou non

    public GameObject playerIndicator;

    public GameObject heartTokenPrefab;
    public GameObject noteTokenPrefab;
    public GameObject cashTokenPrefab;
    public GameObject stairsTokenPrefab;
    public GameObject shopTokenPrefab;

    public GameObject mapHolder;

    void Start()
    {
        gameManager = GameManager.Instance;
        EmptyMap();
    }
    /// <summary>
    /// met a jour la map avec la nouvelle room
    /// </summary>
    /// <param name="room"></param>
    /// <param name="directionFrom"></param>
    public void SetMap(InstantiatedRoom room, EDirection directionFrom)
    {
        //si c'est la premiere room on initialise la map
        if (directionFrom == EDirection.None)
        {
            EmptyMap();
            // The starting room is always drawn visited at the origin.
            map.Add(currentPos, CreateRoom(new Vector2(0, 0), visitedImage));
            SetPlayerIndicator(currentPos);
            SetNeighboor(room, currentPos);
            return;
        }

        // si c'est pas la premiere room on met a jour la position de la room actuelle
        if (directionFrom == EDirection.Left)
        {
            currentPos = new Vector2Int(currentPos.x - 1, currentPos.y);
        }
        else if (directionFrom == EDirection.Right)
        {
            currentPos = new Vector2Int(currentPos.x + 1, currentPos.y);
        }
        else if (directionFrom == EDirection.Up)
        {
            currentPos = new Vector2Int(currentPos.x, currentPos.y + 1);
        }
        else if (directionFrom == EDirection.Down)
        {
            currentPos = new Vector2Int(currentPos.x, currentPos.y - 1);
        }

        //if pickup
        if (tokens.ContainsKey(currentPos)){
            Destroy(tokens[currentPos]);
            tokens.Remove(currentPos);
        }
        
        SetPlayerIndicator(currentPos);

        // et l'image de la room actuelle
        map[currentPos].GetComponent<Image>().sprite = visitedImage;

        //on met a jour les positions et voisins
        SetNeighboor(room, currentPos);
    }

    //crée les voisins de la room specifié par la position
    public void SetNeighboor(InstantiatedRoom room, Vector2Int pos)
    {
        //de la room actuelle on crée les voisins
        Vector2Int left = new Vector2Int(pos.x - 1, pos.y);
        Vector2Int right = new Vector2Int(pos.x + 1, pos.y);
        Vector2Int up = new Vector2Int(pos.x, pos.y + 1);
        Vector2Int down = new Vector2Int(pos.x, pos.y - 1);

        // si la room possede une entrée left et la position de gauche n'est pas déjà dans la map
        if (room.m_hasEntranceLeft && !map.ContainsKey(left))
        {
            //on l'ajoute
            map.Add(left, CreateRoom(new Vector2(left.x, left.y), notVisitedImage));
        }
        // idem a d'autres positions
        if (room.m_hasEntranceRight && !map.ContainsKey(right))
        {
            map.Add(right, CreateRoom(new Vector2(right.x, right.y), notVisitedImage));
        }
        if (room.m_hasEntranceUp && !map.ContainsKey(up))
        {
            map.Add(up, CreateRoom(new Vector2(up.x, up.y), notVisitedImage));
        }
        if (room.m_hasEntranceDown && !map.ContainsKey(down))
        {
            map.Add(down, CreateRoom(new Vector2(down.x, down.y), notVisitedImage));
        }
    }

    /// <summary>
    /// Puts one token on the current room: stairs first, then any other special room as a shop,
    /// then the pickup type.
    /// </summary>
    public void MovePlayer(InstantiatedRoom room)
    {
        Vector2Int pos = currentPos;

        if (room.m_room.m_specialRoomType == ESpecialRoomType.NextStage) {
            GameObject o = Instantiate(stairsTokenPrefab, map[pos].transform);
            // Add throws if this position already has a token, so each room may be marked only
            // once.
            tokens.Add(pos, o);
            o.transform.SetParent(map[pos].transform);
            o.transform.localPosition = new Vector2(0, 0);
        }
        else if (room.m_room.m_specialRoomType != ESpecialRoomType.None) { 
            GameObject o = Instantiate(shopTokenPrefab, map[pos].transform);
            tokens.Add(pos, o);
            o.transform.SetParent(map[pos].transform);
            o.transform.localPosition = new Vector2(0, 0);
        }
        else if(room.m_pickup)
        {
            GameObject o = null;
            Coeur c;
            if(room.m_pickup.TryGetComponent<Coeur>(out c)){
                o = Instantiate(heartTokenPrefab, map[pos].transform);
                tokens.Add(pos, o);
            }

            Note n;
            if (room.m_pickup.TryGetComponent<Note>(out n)){
                o = Instantiate(noteTokenPrefab, map[pos].transform);
                tokens.Add(pos, o);
            }

            Obole ob;
            if (room.m_pickup.TryGetComponent<Obole>(out ob)){
                o = Instantiate(cashTokenPrefab, map[pos].transform);
                tokens.Add(pos, o);
            }

            // If the pickup is neither a heart, a note nor a coin, o stays null and this line
            // throws.
            o.transform.SetParent(map[pos].transform);
            o.transform.localPosition = new Vector2(0, 0);
        }
    }


    //fonction de nettoyage
    public void EmptyMap()
    {
        // The indicator is moved out of the room cells before they are destroyed so it is not
        // destroyed with them.
        playerIndicator.transform.SetParent(mapHolder.gameObject.transform);

        foreach(GameObject o in map.Values)
        {
            Destroy(o);
        }
        // Tokens are not cleared here; they are children of the destroyed rooms, so they go with
        // them.
        map = new Dictionary<Vector2Int, GameObject>();
        currentPos = new Vector2Int(0, 0);
    }

    public void SetPlayerIndicator(Vector2Int pos)
    {
        playerIndicator.transform.SetParent(map[pos].transform);
        playerIndicator.transform.localPosition = new Vector2(0, 0);
        playerIndicator.transform.localScale = new Vector3(1,1,1);
    }

    private GameObject CreateRoom(Vector2 position, Sprite image)
    {
        GameObject o = Instantiate(roomPrefab, position, Quaternion.identity);
        //changer le parent pour le canvas

        o.transform.SetParent(mapHolder.transform);
        // One grid cell is 200 by 145 UI units, so a room at (2,-1) sits at (400,-145).
        o.transform.localPosition = new Vector2(position.x * 200, position.y * 145);
        o.transform.localScale = new Vector3(1, 1, 1);
        o.GetComponent<Image>().sprite = image;
        
        return o;
    }
}
