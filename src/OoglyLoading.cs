/*
 * Circles this UI element around its parent's anchor every frame. Until SetIsLoadingDone is
 * called, it pulses in scale. After that the radius shrinks, the scale follows the radius, and the
 * level select scene loads once the element is small enough.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class OoglyLoading : MonoBehaviour
{
    #region Scaling
    [Header("Scaling")]

    [SerializeField]
    private float scaleSpeed;

    // Minimum scale of the Oogly.
    [SerializeField]
    public float minScale;

    [SerializeField]
    private Vector3 target;

    private float scale;

    private Vector3 vecScale;
    #endregion

    #region Movement
    [SerializeField]
    private float moveSpeed;

    [SerializeField]
    private float moveToDoorSpeed;

    [SerializeField]
    private float randomX;

    private float randomY;

    private Vector2 vec2;

    private Vector3 pos;

    private float radius = 800f;

    private float total = 800f;

    private RectTransform rt;

    private Vector3 targetPosition;

    private bool isLoadingDone;

    private float delta;

    private OldMainMenuPanel mainMenuPanel;

    private Animator animator;
    #endregion

    void Awake()
    {
        rt = GetComponent<RectTransform>();
        targetPosition = transform.parent.Find("Target").GetComponent<RectTransform>().anchoredPosition;
        

        mainMenuPanel = transform.parent.GetComponent<OldMainMenuPanel>();

        animator = FindObjectOfType<OldMainMenuPanel>().GetComponent<Animator>();
    }

    public void SetIsLoadingDone()
    {
        isLoadingDone = true;
    }

    void Update()
    {
        var value = FindObjectOfType<OldMainMenuPanel>().LoadingSlider.value;

        delta += Time.deltaTime;
        // Using Sin for x and Cos for y starts the element at the top, (0, radius), and turns it
        // clockwise, one lap about every 6.28 seconds.
        rt.anchoredPosition = new Vector2(Mathf.Sin(delta) * radius, Mathf.Cos(delta) * radius);

        if (isLoadingDone)
        {
            // Losing 800/2.4, about 333 units per second, takes the radius from 800 to 0 in 2.4
            // seconds.
            radius -= (total / 2.4f) * Time.deltaTime;

            // This test uses the scale set on the previous frame. Since scale = radius / total, a
            // radius of 400 gives 0.5, and the scene load starts near radius 56.
            if (scale > 0.07f)
            {
                scale = radius / total;

                vecScale.x = scale;
                vecScale.y = scale;

                rt.localScale = vecScale;

                animator.SetTrigger("NextTrigger");
            }
            else
            {
                SceneManager.LoadScene("02_LevelSelect");
            }

            if ((rt.anchoredPosition.magnitude - targetPosition.magnitude) <= -20f)
            {
                this.enabled = false;
            }
        }
        else
        {
            // PingPong runs 0 to 1 and back to 0, so with minScale 0.2 the scale swings between
            // 1.2 and 0.2.
            scale = 1 - Mathf.PingPong(Time.time * scaleSpeed, 1f) + minScale;
            vecScale.x = scale;
            vecScale.y = scale;

            rt.localScale = vecScale;
        }
    }
}
