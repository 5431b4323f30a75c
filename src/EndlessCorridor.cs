/*
 * Drives a short scripted corridor scene: it saves, builds a one-row corridor with walls above and
 * below, then waits for input. Right pushes Eurydice back 1.6 units and animates her forward by
 * the same amount, so she ends where she began. Left pushes her forward, plays her death, fades to
 * black and loads the menu. m_canMove blocks input while either sequence runs, and after a left
 * press it stays false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class EndlessCorridor : MonoBehaviour
{
    bool m_canMove;
    Tilemap m_tilemap;
    GameObject m_eurydice;
    // Start is called before the first frame update
    void Start()
    {
        SaveSystem.SavePlayer(null, false);

        m_canMove = true;

        m_tilemap = GameObject.Find("Tilemap").GetComponent<Tilemap>();
        m_eurydice = GameObject.Find("Eurydice");

        // Covers x from -15 to 14, thirty columns, each with a wall row, a ground row and a second
        // wall row.
        for (int x = -15; x < 15; x++)
        {
            m_tilemap.SetTile(new Vector3Int(x, 1, 0), CustomDictionary.WallTiles(0)[1]);
            m_tilemap.SetTile(new Vector3Int(x, 0, 0), CustomDictionary.GroundTile(0));
            m_tilemap.SetTile(new Vector3Int(x, -1, 0), CustomDictionary.WallTiles(0)[6]);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (m_canMove)
        {
            if (InputManager.GetRightDown())
            {
                m_canMove = false;
                // Net zero: from x = 0 she jumps to -1.6, then MoveEurydice animates her back to
                // 0.
                m_eurydice.transform.position -= new Vector3(1.6f, 0, 0);
                StartCoroutine(MoveEurydice());
            }

            if (InputManager.GetLeftDown())
            {
                m_canMove = false; 
                m_eurydice.transform.position += new Vector3(1.6f, 0, 0);
                StartCoroutine(KillEurydice());
            }
        }
    }

    IEnumerator MoveEurydice()
    {
        yield return new WaitForSeconds(.5f);
        Vector3 target = m_eurydice.transform.position + new Vector3(1.6f, 0, 0);
        // Advanced only here, one step a frame.
        IEnumerator move = MovementMaker.MoveAnimated(m_eurydice.transform, target, 1);
        while (move.MoveNext())
        {
            yield return null;
        }
        // Input reopens only once the animated step has run to its end.
        m_canMove = true;
    }

    IEnumerator KillEurydice()
    {
        m_eurydice.GetComponent<Animator>().SetBool("IsDead", true);
        yield return new WaitForSeconds(3);
        
        // Charge le menu
        Animator blackScreen = GameObject.Find("BlackFade").GetComponent<Animator>();
        blackScreen.SetTrigger("FadeIn");
        // Waits for the current animator state's length plus half a second before the menu loads.
        yield return new WaitForSeconds(blackScreen.GetCurrentAnimatorStateInfo(0).length + 0.5f);
        SceneManager.Instance.LoadMenu();
    }
}
