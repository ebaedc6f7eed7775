/*
 * Each time the object is enabled, picks a random matchmaking hint and applies its localization
 * term to mMLocInst.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class S_MatchMakingHints : MonoBehaviour
{
    public Text hintText;
    public Image areaImage;

    public Localize mMLocInst;

    private HintData[] hintsArray;

    void Awake()
    {
        hintsArray = D_AllStaticDatas.GetMatchMakeHints();
    }

    void OnEnable()
    {
        GenerateNewHint();
    }

    private void GenerateNewHint()
    {
        // The int overload excludes the maximum, so num runs from 0 to Length - 1.
        int num = Random.Range(0, hintsArray.Length);

        C_LocalizationManager.instance.SetLocalizationTerm(mMLocInst, hintsArray[num].hintLocalizeTerm);
    }
}
