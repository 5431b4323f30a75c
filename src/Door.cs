/*
 * Places a door on the grid and, when it is taken, moves play from one room to another. It reloads
 * known partitions if the new room is not cleared, then hides the player, builds the new room and
 * updates the maps and the current room. Next it slides the main camera to the new room, saves
 * rock and mirror positions, unloads the old room, refreshes node walking states and shows the
 * player again. OpenDoor and CloseDoor keep m_isOpen and the animator's IsOpen flag in step. The
 * three hidden room fields must be set before TakeDoor is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class Door : Spawnable
{
    public bool m_isOpen;
    Animator m_animator;

    [HideInInspector] public InstantiatedRoom m_roomToUnload;
    [HideInInspector] public InstantiatedRoom m_roomToLoad;
    [HideInInspector] public Vector2Int m_roomToLoadCoordinate;

    // Start is called before the first frame update
    void Awake()
    {
        // Every door starts closed.
        m_isOpen = false;
        m_animator = GetComponent<Animator>();
        
        // Started from Awake; the coroutine waits for levelCreated before it registers on a node.
        StartCoroutine(SetupObjectOnGrid());
    }

    // Active la coroutine
    public void TakeDoor()
    {
        StartCoroutine(SwitchRoom());
    }

    IEnumerator SwitchRoom()
    {
        // Each known partition gets one ReloadOne, but only on entering a room not yet cleared.
        if(!m_roomToLoad.m_alreadyCleared)
        {
            List<Partition> knownPartitions = GameManager.Instance.m_knownPartitions;
            for (int i = 0; i < knownPartitions.Count; i++)
            {
                knownPartitions[i].ReloadOne();
            }
        }
        

        // Fait disparaitre le heros
        GameManager.Instance.m_player.m_receiveInputs = false;
        // The player is hidden and input is off for the whole transition, so nothing acts while
        // both rooms exist.
        GameManager.Instance.m_player.gameObject.SetActive(false);
        
        // Charge la salle
        m_roomToLoad.Instantiate(m_roomToLoadCoordinate);
        // The full map gets the old current room, and the reassignment comes after it, so swapping
        // these two lines would change what the map receives.
        GameManager.Instance.m_hud.fullMap.MovePlayer(GameManager.Instance.m_currentRoom);
        GameManager.Instance.m_currentRoom = m_roomToLoad;
        GameManager.Instance.m_hud.miniMap.setVoisin(m_roomToLoad);

        Vector3 target = m_roomToLoad.CameraCoordinateForRoom();
        float minX;
        float maxX;
        // Each axis's bounds are ordered so that Clamp gets min ≤ max and the camera cannot
        // overshoot the target in either direction.
        if (Camera.main.transform.position.x < target.x)
        {
            minX = Camera.main.transform.position.x;
            maxX = target.x;
        }
        else
        {
            minX = target.x;
            maxX = Camera.main.transform.position.x;
        }

        float minY;
        float maxY;
        if (Camera.main.transform.position.y < target.y)
        {
            minY = Camera.main.transform.position.y;
            maxY = target.y;
        }
        else
        {
            minY = target.y;
            maxY = Camera.main.transform.position.y;
        }
        // Moves at 50 units per second until within 0.04 units, then snaps exactly to the room's
        // camera point.
        while ((target - Camera.main.transform.position).magnitude > 0.04f)
        {
            Vector3 vect = (target - Camera.main.transform.position).normalized * 50.0f * Time.deltaTime;
            Camera.main.transform.position = new Vector3(Mathf.Clamp(Camera.main.transform.position.x + vect.x, minX, maxX),
                                                        Mathf.Clamp(Camera.main.transform.position.y + vect.y, minY, maxY), Camera.main.transform.position.z);
            yield return null;
        }
        Camera.main.transform.position = m_roomToLoad.CameraCoordinateForRoom();
        
        // Décharge l'ancienne
        m_roomToUnload.RegisterNewRockAndMirrorPosition();
        m_roomToUnload.DeInstantiate();

        // Runs after the rooms are swapped, so node walking states match the room now loaded.
        GameManager.Instance.m_customGrid.ChangeNodesWalkingState();

        // Fait apparaitre le heros
        GameManager.Instance.m_player.gameObject.SetActive(true);
        GameManager.Instance.m_player.m_receiveInputs = true;
    }

    public override void ResolveAttack(EAttackType eAttackType)
    {
        return;
    }

    public override IEnumerator SetupObjectOnGrid()
    {
        while (!GameManager.Instance.levelCreated)
        {
            yield return null;
        }

        m_currentNode = GameManager.Instance.m_customGrid.GetNodeAtPosition(transform.position);
        m_currentNode.SetObject(this);
    }

    public void CloseDoor()
    {
        m_isOpen = false;
        m_animator.SetBool("IsOpen", false);
    }

    public void OpenDoor()
    {
        m_isOpen = true;
        m_animator.SetBool("IsOpen", true);
    }
}
