/*
 * Runs a splash sequence, then gates entry to sceneToLoad on storage read permission. LoadGame
 * fades all splash images in, holds for duration seconds, fades them out and calls
 * OnBrowseGalleryButtonPress. That method loads the scene at once when permission is held and
 * otherwise asks for it. After a denial the permissionRequest object is shown. Its yes and no
 * buttons retry, open the app's system settings after a never-ask-again answer, or quit.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SplashFade : MonoBehaviour
{
    private const string STORAGE_PERMISSION = "android.permission.READ_EXTERNAL_STORAGE";

    [SerializeField]
    private GameObject permissionRequest;

    [SerializeField]
    private GameObject lastRequest;

    [SerializeField]
    public string sceneToLoad;

    public Image[] splashImages;

    [SerializeField]
    public float duration = 1.0f;
    
    private int value = 0;
    private float timeAccu = 0f;

    public bool isNeverAskAgain = false;

    void Start()
    {
        permissionRequest.SetActive(false);
        StartCoroutine(LoadGame());
    }

    void Update()
    {
    }

    // From one opaque image to another
    private IEnumerator FadeLoadingImageTo(float fromAlpha, float toAlpha)
    {
        // With no images the fade ends at once, so LoadGame goes straight to the hold.
        if (splashImages == null || splashImages.Length <= 0)
            yield break;

        Color[] imagesColor = new Color[splashImages.Length];
        Color[] toColor = new Color[splashImages.Length];

        int countToComplete = imagesColor.Length;
        int countCompleted = 0;

        for (int i = 0; i < imagesColor.Length; i++)
        {
            imagesColor[i] = splashImages[i].color;
            toColor[i] = splashImages[i].color;
            // Every image jumps to fromAlpha first, keeping its colour, so a fade never starts
            // from whatever alpha the image had before.
            toColor[i].a = fromAlpha;
            splashImages[i].color = toColor[i];
        }

        while (countCompleted != countToComplete)
        {
            yield return null;

            for (int i = 0; i < countToComplete; i++)
            {
                if (toColor[i].a != toAlpha)
                {
                    // Alpha moves by 1 per second of scaled time, so a full 0 to 1 fade takes
                    // about one second whatever duration is set to.
                    toColor[i].a = Mathf.MoveTowards(toColor[i].a, toAlpha, 1f * Time.deltaTime);
                    splashImages[i].color = toColor[i];
                    // MoveTowards lands exactly on the target, and the outer check skips finished
                    // images, so each image is counted once.
                    if (toColor[i].a == toAlpha)
                        countCompleted += 1;
                }
            }
        }

    }

    // Load scene
    private IEnumerator LoadGame()
    {
        yield return FadeLoadingImageTo(0f, 1f);

        // Return a fixed duration before running the next line
        yield return new WaitForSeconds(this.duration);

        yield return FadeLoadingImageTo(1f, 0f);
        OnBrowseGalleryButtonPress();
    }

    public void OnBrowseGalleryButtonPress()
    {
        if (!CheckPermissions())
        {
            Debug.LogWarning(
                "Missing permission to browse device gallery, please grant the permission first");

            AskPermission1();
            return;
        }

        Debug.Log("Has Permission ...");
        StartCoroutine(GoToNextScene());
    }

    private bool CheckPermissions()
    {

        // On other platforms this always passes, so there OnBrowseGalleryButtonPress loads the
        // scene straight away and yesButton never reaches OpenApplicationSetting.
        if (Application.platform != RuntimePlatform.Android)
            return true;

        return AndroidPermissionsManager.IsPermissionGranted(STORAGE_PERMISSION);
    }

    public void AskPermission1()
    {
        // The three callbacks cover granted, denied and never-ask-again. The last two both show
        // the permissionRequest prompt, and the last also sets isNeverAskAgain so that yesButton
        // sends the user to system settings instead.
        UniAndroidPermission.RequestPermission((AndroidPermission)11,
            () =>
            {
                StartCoroutine(GoToNextScene());
            },
            () =>
            {
                permissionRequest.SetActive(true);
            },
            () =>
            {
                // Never Ask Again selected
                isNeverAskAgain = true;
                permissionRequest.SetActive(true);
              
            });
    }
    // this is where you ask the user to grant the permission
    // usually triggered by a UI button
    public void OnGrantButtonPress()
    {
        AndroidPermissionsManager.RequestPermission(new string[] { STORAGE_PERMISSION },
            new AndroidPermissionCallback(
                grantedPermission =>
                {
                    StartCoroutine(GoToNextScene());
                }, deniedPermission =>
                {
                    permissionRequest.SetActive(true);
                })
        );
    }

    public void yesButton()
    {
        // If permission is granted by now, load the scene. Otherwise hide both prompts and ask
        // again, unless never-ask-again was chosen, because then the system no longer shows its
        // dialog and the settings page is the only way left.
        if (CheckPermissions())
            StartCoroutine(GoToNextScene());
        else if (!isNeverAskAgain)
        {
            permissionRequest.SetActive(false);
            lastRequest.SetActive(false);
            OnBrowseGalleryButtonPress();
        }
        else
            OpenApplicationSetting();
            

    }
    public void noButton()
    {
        // Application.Quit is ignored in the Editor, so this button does nothing when tested
        // there.
        Application.Quit();
    }

    public void OpenApplicationSetting()
    {
     
        using (AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject unityActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                string packageName = unityActivity.Call<string>("getPackageName");

                using (AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri"))
                {
                    // Builds a package: URI for this app and an APPLICATION_DETAILS_SETTINGS
                    // intent, which opens the app's page in system settings. The using blocks
                    // release each Java reference.
                    using (AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("fromParts", "package", packageName, null))
                    {
                        using (AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", "android.settings.APPLICATION_DETAILS_SETTINGS", uriObject))
                        {
                            intentObject.Call<AndroidJavaObject>("addCategory", "android.intent.category.DEFAULT");
                            intentObject.Call<AndroidJavaObject>("setFlags", 0x10000000);
                            unityActivity.Call("startActivity", intentObject);
                        }
                    }
                }
            }
        }
    }

    public IEnumerator GoToNextScene()
    {
        AsyncOperation SceneLoad;
        SceneLoad = SceneManager.LoadSceneAsync(sceneToLoad);

        while (!SceneLoad.isDone)
            yield return null;
    }
}
