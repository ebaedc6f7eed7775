using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows what an opened chest gave: one card per hero reward, then the gold. Opened with
/// (Chest, PD_OwnedChestInfo); only the chest is shown.
/// </summary>
public class ChestCardPanel : BasePanel {

    public ChestSystem chestsystem;
    public GameObject Prefab;
    Sprite HeroCard;

    public int numcard;
    private RectTransform rectTransform;
    public Text amount;

    public int amountnum;

    public GameObject cardMove;

    private List<GameObject> spawnedCards = new List<GameObject>();

    void Awake()
    {
        // This needs a ChestSystem on the same GameObject.
        chestsystem = this.transform.GetComponent<ChestSystem>();

        rectTransform = this.GetComponent<RectTransform>();

        HeroCard = Resources.Load<Sprite>("Card/Hero");
        Prefab = Resources.Load<GameObject>("Card/ChestItemPrefab");
    }

    public override void SetParams(params object[] args)
    {
        chestsystem.reward = (Chest)args[0];
        chestsystem.itemCount = chestsystem.reward.heroget.Count;
        numcard = chestsystem.itemCount;

        ResetPanel();
        StartCoroutine(spawnCard());
    }

    /// <summary>
    /// Stops the card spawning and removes the cards shown, so the next chest starts empty.
    /// </summary>
    public void ResetPanel()
    {
        StopAllCoroutines();
        foreach (GameObject card in spawnedCards)
        {
            Destroy(card);
        }
        spawnedCards.Clear();
    }

    public IEnumerator spawnCard()
    {
        // One card per hero reward, half a second apart. numcard must not be more than
        // reward.heroget.Count or the indexing throws.
        for (int i = 0; i < numcard; i++)
        {
            GameObject card = Instantiate(Prefab, gameObject.transform, false);
            spawnedCards.Add(card);
            card.GetComponent<Image>().sprite = HeroCard;
            amount = card.transform.Find("Text").GetComponent<Text>();

            card.GetComponent<RectTransform>().localScale = Vector3.one;

            amountnum = chestsystem.reward.heroget[i].count;

            amount.text = amountnum.ToString();

            yield return new WaitForSeconds(0.5f);
        }

        // After all the hero cards, one gold card is shown without the hero sprite and without a
        // delay.
        GameObject goldCard = Instantiate(Prefab, gameObject.transform, false);
        spawnedCards.Add(goldCard);
        goldCard.GetComponent<RectTransform>().localScale = Vector3.one;
        amount = goldCard.transform.Find("Text").GetComponent<Text>();

        amountnum = chestsystem.reward.goldamount;

        amount.text = amountnum.ToString();
    }
}
