using System.Collections.Generic;
using UnityEngine;

public class MiniMap : MonoBehaviour
{
    /// <summary>
    /// A 3 by 3 grid by index: 4 is the centre, 1 up, 3 left, 5 right, 7 down; corners are never
    /// shown.
    /// </summary>
    public List<GameObject> cases;
    GameManager gameManager;

    // Start is called before the first frame update
    void Start()
    {
        gameManager = GameManager.Instance;    
    }


    public void setVoisin(InstantiatedRoom room)
    {
        //Reset de l'affichage de la minimap
        foreach (GameObject sprite in cases)
        {
            sprite.SetActive(false);
        }
        //Centre pour Room actuelle
        cases[4].SetActive(true);

        //Actualisation affichage en foncion des portes
        if(room.m_hasEntranceUp)
        {
            cases[1].SetActive(true);
        }
        if (room.m_hasEntranceLeft)
        {
            cases[3].SetActive(true);
        }
        if (room.m_hasEntranceRight)
        {
            cases[5].SetActive(true);
        }
        if (room.m_hasEntranceDown)
        {
            cases[7].SetActive(true);
        }
    }
}
