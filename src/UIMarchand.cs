/*
 * Runs the shop screen. Start wires the four buttons and hides the canvas, the floating-price
 * template and every partition slot. EnableUIMarchand pauses the game, hides the HUD and refreshes
 * the coin count, price colours, life icons, partition slots and gauges. It also offers a
 * partition as a third article when one is given that the player does not know yet. Each purchase
 * reads its price from the button's text and the coins from the displayed count, then updates
 * PlayerStats and animates the loss. DisableUIMarchand undoes the pause and refreshes the HUD from
 * PlayerStats.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIMarchand : MonoBehaviour
{

    private Canvas m_canvas;
    public Button article1;
    public Button article2;
    public Button article3;
    public Button quit;
    /// <summary>
    /// Null whenever the third article is hidden.
    /// </summary>
    private Partition m_partition; // quelle est la partition à vendre

    public Image vie1;
    public Image vie2;
    public Image vie3;
    public Image vieVide1;
    public Image vieVide2;
    public Image vieVide3;

    public TextMeshProUGUI m_nbOboles;

    public GameObject m_flottant;

    /// <summary>
    /// True only while the screen is open; Update uses it so the menu key closes only an open shop.
    /// </summary>
    public bool isEnable;

    /// <summary>
    /// Written by UpJauges and read by Article2 right after it, to decide whether a gauge purchase
    /// is charged.
    /// </summary>
    private bool allFull = true;
    private void Start()
    {
        quit.onClick.AddListener(DisableUIMarchand);
        article1.onClick.AddListener(Article1);
        article2.onClick.AddListener(Article2);
        article3.onClick.AddListener(Article3);
        m_canvas = GetComponent<Canvas>();
        m_canvas.enabled = false;
        m_flottant.SetActive(false);

        // Slots are named after partitions; UpPartition reactivates those the player knows.
        foreach (Transform partition in m_canvas.transform.Find("FondJoueur/InfosJoueur/Partitions"))
        {
            partition.gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        // The menu input closes the shop instead of reaching other handlers while the game is
        // paused.
        if (isEnable && InputManager.GetMenuDown())
        {
            DisableUIMarchand();
        }
    }

    public void EnableUIMarchand(Partition partition = null)
    {
        isEnable = true;
        GameManager.Instance.m_hud.GetComponent<Canvas>().enabled = false;
        GameManager.Instance.IsGamePaused = true;
        m_canvas.enabled = true;
        GameManager.Instance.m_hud.enabled = false;
        // This text becomes the source of the coin count for every purchase, which parses it back
        // as an int.
        m_nbOboles.text = GameManager.Instance.m_playerStats.GetOboles().ToString();
        UpTextColor();
        UpLife(GameManager.Instance.m_playerStats.GetLife());
        UpPartition();
        UpJauges();
        // Article 3 appears only when a partition is passed and the player does not already know
        // it by name.
        if (partition != null && !VerifyPartition(partition))
            ThereIsArticle3(partition);

        else
            ThereIsNoArticle3();
    }
    private void DisableUIMarchand()
    {
        isEnable = false;
        // Clears the UI selection so no shop button stays selected once the canvas is hidden.
        EventSystem.current.SetSelectedGameObject(null);
        m_canvas.enabled = false;
        GameManager.Instance.m_hud.GetComponent<Canvas>().enabled = true;
        GameManager.Instance.IsGamePaused = false;
        Debug.Log(GameManager.Instance.IsGamePaused);
        PlayerStats playerstats = GameManager.Instance.m_playerStats;
        // The HUD was disabled during the visit, so it is refreshed with the life and coin values
        // the purchases may have changed.
        GameManager.Instance.m_hud.UpEverything(playerstats.GetLife(), playerstats.GetOboles());
    }

    private void ThereIsNoArticle3()
    {
        m_canvas.transform.Find("FondArticles/Article3").gameObject.SetActive(false);
        m_partition = null;
    }

    private void ThereIsArticle3(Partition partition)
    {
        Component article3 = m_canvas.transform.Find("FondArticles/Article3");
        article3.gameObject.SetActive(true);
        m_partition = partition;
        // The article shows the sprite of the partition's plot image.
        article3.GetComponent<Image>().sprite = partition.GetPartitionPlot().transform.GetComponent<Image>().sprite;
    }

    private void Article1()
    {
        // Prices come from the button label, so that label must hold only digits or int.Parse
        // throws. The coin count is taken from the display, which Expending keeps stable because
        // the buttons are disabled while it counts down.
        int prix = int.Parse(article1.gameObject.transform.Find("Prix").GetComponentInChildren<TextMeshProUGUI>().text);
        int nb_Oboles = int.Parse(m_nbOboles.text);
        int nbLife = GameManager.Instance.m_playerStats.GetLife();

        if (prix <= nb_Oboles)
        {
            // Lives are capped at 3; at 3 the purchase is refused and nothing is charged.
            if (nbLife < 3)
            {
                Debug.Log("Achat article 1");
                UpLife(nbLife + 1);
                GameManager.Instance.m_playerStats.SetLife(nbLife + 1);
                UpOboles(prix);
                // Stats take the final value at once; for example, 7 oboles and price 3 store 4,
                // while the display counts down from 7 to 4.
                GameManager.Instance.m_playerStats.SetOboles(nb_Oboles - prix);
            }
            else
            {
                Debug.Log("Tu as déjà assez de vies");
            }
        }
    }

    private void Article2()
    {
        int prix = int.Parse(article2.gameObject.transform.Find("Prix").GetComponentInChildren<TextMeshProUGUI>().text);
        int nb_Oboles = int.Parse(m_nbOboles.text);

        if (prix <= nb_Oboles)
        {
            // Passing true recharges every unfinished gauge by one step before allFull is read, so
            // the purchase is charged only if at least one gauge was not full.
            UpJauges(true);
            if (allFull == false)
            {
                Debug.Log("Achat article 2");
                UpOboles(prix);
                GameManager.Instance.m_playerStats.SetOboles(nb_Oboles - prix);
            }
            else
            {
                Debug.Log("Toutes les jauges sont déjà pleines");
            }

        }
    }

    private void Article3()
    {
        int prix = int.Parse(article3.gameObject.transform.Find("Prix").GetComponentInChildren<TextMeshProUGUI>().text);
        int nb_Oboles = int.Parse(m_nbOboles.text);

        if (prix <= nb_Oboles)
        {
            // The new partition's slot is shown, and the article is hidden with m_partition
            // cleared, so the same partition cannot be bought twice.
            GameManager.Instance.m_knownPartitions.Add(m_partition);
            Debug.Log("Achat article 3");
            UpOboles(prix);
            GameManager.Instance.m_playerStats.SetOboles(nb_Oboles - prix);
            UpPartition();
            ThereIsNoArticle3();
        }
    }

    private void UpdateColorArticle(Button article)
    {
        int nb_Oboles = int.Parse(m_nbOboles.text);
        // Article 3 is coloured too while hidden, so the lookup includes inactive objects.
        TextMeshProUGUI prix_texte = article.gameObject.transform.Find("Prix").GetComponentInChildren<TextMeshProUGUI>(true);
        int prix = int.Parse(prix_texte.text);
        // A price equal to the coins is green, matching the purchases' prix <= coins test.
        if (prix > nb_Oboles)
        {
            prix_texte.color = Color.red;
        }
        else
        {
            prix_texte.color = Color.green;
        }
    }

    private void UpTextColor()
    {
        UpdateColorArticle(article1);
        UpdateColorArticle(article2);
        UpdateColorArticle(article3);
    }
    /// <summary>
    /// Only 0 to 3 lives are drawn; any other value leaves the icons as they were.
    /// </summary>
    public void UpLife(int nbLife)
    {
        switch (nbLife)
        {
            case 3:
                vie1.enabled = true;
                vie2.enabled = true;
                vie3.enabled = true;
                vieVide1.enabled = false;
                vieVide2.enabled = false;
                vieVide3.enabled = false;
                break;
            case 2:
                vie1.enabled = true;
                vie2.enabled = true;
                vie3.enabled = false;
                vieVide1.enabled = false;
                vieVide2.enabled = false;
                vieVide3.enabled = true;
                break;
            case 1:
                vie1.enabled = true;
                vie2.enabled = false;
                vie3.enabled = false;
                vieVide1.enabled = false;
                vieVide2.enabled = true;
                vieVide3.enabled = true;
                break;
            case 0:
                vie1.enabled = false;
                vie2.enabled = false;
                vie3.enabled = false;
                vieVide1.enabled = true;
                vieVide2.enabled = true;
                vieVide3.enabled = true;
                break;
        }
    }

    public void UpOboles(int prix)
    {
        // Both coroutines start together: the count falls over one second while the floating price
        // fades.
        StartCoroutine(Expending(prix, 1));
        StartCoroutine(FlotterEtDisparaitre(prix));
    }

    public void UpPartition()
    {
        List<Partition> partitions = GameManager.Instance.m_knownPartitions;
        for (int i = 0; i < partitions.Count; ++i)
        {
            Partition partition = partitions[i];
            // A known partition with no matching slot is skipped.
            Transform slot = m_canvas.transform.Find("FondJoueur/InfosJoueur/Partitions/" + partition.name);
            if (slot != null)
                slot.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Compares by name, so a different Partition instance with the same name counts as known.
    /// </summary>
    public bool VerifyPartition(Partition part)
    {
        bool res = false;
        List<Partition> partitions = GameManager.Instance.m_knownPartitions;
        for (int i = 0; i < partitions.Count; ++i)
        {
            Partition partition = partitions[i];
            if (part.name == partition.name)
            {
                res = true;
            }
        }

        return res;
    }


    /// <summary>
    /// fillAmount = 1 - current/delay; for example delay 4, current 1 gives 0.75. Gauges at delay 0
    /// are shown full and are not charged for.
    /// </summary>
    public void UpJauges(bool achat = false)
    {
        // Only a gauge that has a slot and is still recharging clears allFull; an unfinished gauge
        // with no slot does not stop allFull from staying true.
        allFull = true;
        List<Partition> partitions = GameManager.Instance.m_knownPartitions;
        for (int i = 0; i < partitions.Count; ++i)
        {
            Partition partition = partitions[i];
            int current = partition.GetCurrentDelay();
            Transform slot = m_canvas.transform.Find("FondJoueur/InfosJoueur/Partitions/" + partition.name + "/Partition/Jauge");
            if (current > 0)
            {
                // A purchase removes one step of the remaining delay; for example, delay 4 and
                // current 3 becomes 2, so the fill is 0.5.
                if (achat)
                    partition.SetCurrentDelay(current - 1);
                if (slot != null)
                {
                    slot.gameObject.GetComponent<Image>().fillAmount = 1f - ((float)partition.GetCurrentDelay()/(float)partition.GetDelay());
                    allFull = false;
                }
            }
            else if (slot != null)
            {
                // A gauge refilled in play since the last visit is shown full again.
                slot.gameObject.GetComponent<Image>().fillAmount = 1f;
            }
        }
    }
    public IEnumerator Expending(int prix, int dureeEnSecondes)
    {
        // The buttons stay disabled until the countdown ends, so no purchase can read a count that
        // is still changing.
        article1.interactable = false;
        article2.interactable = false;
        article3.interactable = false;
        SetPriceTransparency(article1, 0.5f);
        SetPriceTransparency(article2, 0.5f);
        SetPriceTransparency(article3, 0.5f);
        // For example, price 4 over one second takes away one obole every 0.25 seconds. With price
        // 0 the division gives infinity, the loop does not run and the buttons come back at once.
        float tempsParEtape = (float)dureeEnSecondes / prix;
        for (int i = 0; i < prix; i++)
        {
            m_nbOboles.text = (int.Parse(m_nbOboles.text) - 1).ToString();
            yield return new WaitForSeconds(tempsParEtape);
        }
        // The colours are recomputed from the final displayed count.
        UpTextColor();
        SetPriceTransparency(article1, 1f);
        SetPriceTransparency(article2, 1f);
        SetPriceTransparency(article3, 1f);
        article1.interactable = true;
        article2.interactable = true;
        article3.interactable = true;
    }
    private void SetPriceTransparency(Button article, float transparency)
    {

        // Only the alpha changes, so the red or green set by UpdateColorArticle is kept.
        TextMeshProUGUI prix = article.gameObject.transform.Find("Prix/NbOboles").GetComponent<TextMeshProUGUI>();
        Image obole = article.gameObject.transform.Find("Prix/Obole").GetComponent<Image>();
        Color couleurTexte = prix.color;
        couleurTexte.a = transparency;
        prix.color = couleurTexte;
        Color couleurTextObole = obole.color;
        couleurTextObole.a = transparency;
        obole.color = couleurTextObole;
    }

    private IEnumerator FlotterEtDisparaitre(int prix)
    {
        // The template stays hidden; each purchase uses a clone placed on the canvas at the
        // template's position and scale.
        GameObject clone = Instantiate(m_flottant);
        clone.transform.SetParent(m_canvas.transform, false);
        clone.transform.position = m_flottant.transform.position;
        clone.transform.localScale = m_flottant.transform.localScale;
        clone.SetActive(true);

        TextMeshProUGUI montant = clone.transform.Find("Montant").GetComponent<TextMeshProUGUI>();
        Image image_obole = clone.transform.Find("Obole").GetComponent<Image>();
        montant.text = "- " + prix.ToString();

        Color couleurTexte = Color.red;
        Color couleurImage = image_obole.color;

        Vector2 posClone = clone.GetComponent<RectTransform>().anchoredPosition;

        Color textColor = image_obole.color;

        clone.GetComponent<RectTransform>().anchoredPosition = posClone;
        montant.color = Color.red;
        image_obole.color = textColor;

        // The text starts fully opaque red and loses alpha at one per second, so it fades in about
        // one second. Meanwhile it rises 2 units per frame and sways sideways by up to 1.5 units.
        while (couleurTexte.a > 0)
        {
            clone.GetComponent<RectTransform>().anchoredPosition += new Vector2(Mathf.Sin(Time.time * 4f) * 1.5f, 2);
            couleurTexte.a -= Time.deltaTime / 1f;
            montant.color = couleurTexte;
            couleurImage.a -= Time.deltaTime / 1f;
            image_obole.color = couleurImage;
            yield return null;
        }

        // The clone is destroyed once the text is transparent, so repeated purchases leave no
        // copies behind.
        Destroy(clone);
    }
}
