/*
 * Keeps one persistent instance only when the build flag is set, switching localization to US
 * English if that language exists. Otherwise the object destroys itself, leaving Instance null.
 */
using UnityEngine;
using I2.Loc;

public class S_TelreraOnlyBuild : MonoBehaviour
{
    private static S_TelreraOnlyBuild _instance;
    public static S_TelreraOnlyBuild Instance
    {
        get
        {
            if (_instance == null)
                return null;

            return _instance;
        }
    }

    public bool isTelreraExclusiveBuild = false;
    
    public void Awake()
    {
        if(isTelreraExclusiveBuild == true)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);

            if (LocalizationManager.HasLanguage("English (United States)", true, true) == true)
                LocalizationManager.CurrentLanguage = "English (United States)";
        }
        else
            Destroy(gameObject);
    }
}
