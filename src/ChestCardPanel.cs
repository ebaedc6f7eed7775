using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ChestCardPanel : BasePanel {

    public ChestSystem chestsystem;
    public GameObject Prefab;
    Sprite HeroCard;

    public int numcard;
    private RectTransform rectTransform;
    public Text amount;

    public int amountnum;

    public GameObject cardMove;
    void Start()
    {
        // This needs a ChestSystem on the same GameObject. itemCount is read once here, so it must
        // be set before Start.
        chestsystem = this.transform.GetComponent<ChestSystem>();

        rectTransform = this.GetComponent<RectTransform>();

        HeroCard = Resources.Load<Sprite>("Card/Hero");
        Prefab = Resources.Load<GameObject>("Card/ChestItemPrefab");

        numcard = chestsystem.itemCount;

        StartCoroutine(spawnCard());
    }

    public IEnumerator spawnCard()
    {
        // One card per hero reward, half a second apart. numcard must not be more than
        // reward.heroget.Count or the indexing throws.
        for (int i = 0; i < numcard; i++)
        {
            GameObject card = Instantiate(Prefab, gameObject.transform, false);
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
        goldCard.GetComponent<RectTransform>().localScale = Vector3.one;
        amount = goldCard.transform.Find("Text").GetComponent<Text>();

        amountnum = chestsystem.reward.goldamount;

        amount.text = amountnum.ToString();
    }
}
