using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Lists the gameplay descriptions for the loading menu.
/// </summary>
[CreateAssetMenu(menuName ="MainMenu")]
public class MainMenuScriptableObject : ScriptableObject
{
    [TextArea]
    public string[] Description;
}

/// <summary>
/// Loading menu with a spinning vortex and the Oogly loading animation.
/// </summary>
public class OldMainMenuPanel : BasePanel
{
    // Vortex rotate speed.
    [SerializeField]
    private float vortexRotateSpeed;

    // Vortex Sprite.
    private Transform Vortex;

    // Oogly Loading Script.
    private OoglyLoading ooglyLoading;

    // Slider that shows real loading data of Addressables.
    public Slider LoadingSlider;

    // Text that shows one of the gameplay item.
    private Text Description;

    // List of Gameplay item's description.
    private MainMenuScriptableObject mainMenuScriptableObject;

    // Loader object that has Addressables Loader script.
    private GameObject ABLoaderRef;

    // Animator to show Improved Vortex set to size 1 and remove Oogly set to size 0.
    private Animator animator;

    /* Temporary solution to teleporting UI element to the actual scene. 
     * Work around solution to doing animations because the effect assets depend on Sprite Renderer. */
    protected override void OnStartAnimation(bool isShow)
    {
        // Opening grows from zero to 0.6037828; closing shrinks from one to zero and only then
        // reports the end.
        if (isShow)
        {
            transform.localScale = Vector3.zero;
            // No completion callback is set when showing, so OnEndAnimation is called only on
            // hide.
            LeanTween.scale(this.gameObject, new Vector2(0.6037828f,0.6037828f), 2f);
        }
        else
        {
            transform.localScale = Vector3.one;
            LeanTween.scale(this.gameObject, Vector3.zero, 0.3f).setOnComplete(() =>
            {
                OnEndAnimation(isShow);
            });
        }
    }

    void Awake()
    {
        Vortex = transform.Find("Vortex");

        ooglyLoading = transform.Find("OoglyLoading").GetComponent<OoglyLoading>();

        LoadingSlider = transform.Find("LoadingSlider").GetComponent<Slider>();
        // Starts empty; OoglyLoading reads this slider every frame.
        LoadingSlider.value = 0;

        Description = transform.Find("Description").GetComponent<Text>();

        animator = GetComponent<Animator>();

        Initialize();
    }

    void Update()
    {
        // A negative angle turns the vortex clockwise at vortexRotateSpeed degrees per second.
        Vortex.Rotate(0, 0, -vortexRotateSpeed * Time.deltaTime);
    }

    private void Initialize()
    {
        StartCoroutine(LetTheABConsumeYou());
    }

    private IEnumerator LetTheABConsumeYou()
    {
        yield return new WaitForSeconds(3f);
    }

    public IEnumerator StartGame()
    {
        print("Start Game");


        animator.SetTrigger("NextTrigger");
        // Waits as many seconds as the current state has clips, not for the clip's length.
        yield return new WaitForSeconds(gameObject.transform.Find("OoglyLoading").GetComponent<Animator>().GetCurrentAnimatorClipInfo(0).Length);
    }

    // Only for testing purpose.
    IEnumerator TestingLoadingBar()
    {
        yield return new WaitForSeconds(1f);
        // Fills in about one second of frames plus the 0.01 second waits, then triggers the exit.
        while (LoadingSlider.value < 1f)
        {
            LoadingSlider.value += Time.deltaTime;
            yield return new WaitForSeconds(0.01f);
        }

        animator.SetTrigger("NextTrigger");
        ooglyLoading.SetIsLoadingDone();
    }
}
