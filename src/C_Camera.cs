/*
 * Fits an orthographic camera to the device's aspect ratio at start and shakes it on request.
 * Start compares width/height against the threshold fields in order and picks one of five
 * orthographic sizes, storing it in currentRes and moving TimeText to a matching fixed position.
 * GetScreenSize later maps currentRes back to a reference pixel size by equality. ShakeCamera
 * stores amplitude and duration in shared fields and starts a coroutine that jitters the camera
 * around the position recorded in Start, then restores it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
public class C_Camera : MonoBehaviour
{
    [Header("Shake Controls")]
    private ObscuredFloat shakeDuration;
    private ObscuredFloat shakeAmpitude;

    [Header("Resolution Controls")]
    public ObscuredFloat res4To3;
    public ObscuredFloat res16To9;
    public ObscuredFloat res18To9;
    public ObscuredFloat res16To10;
    public ObscuredFloat res19_5To9;

    public ObscuredFloat thresholdRatio4To3;
    public ObscuredFloat thresholdRatio16To10;
    public ObscuredFloat thresholdRatio16To9;
    public ObscuredFloat thresholdRatio18To9;
    public ObscuredFloat thresholdRatio19_5To9;

    [HideInInspector] public ObscuredFloat currentRes;

    [Header("References")]
    public GameObject uiMainMenu;
    public GameObject uiBattleScreen;
    public GameObject TimeText;

    private Vector3 camPos;
    private ObscuredBool shake;

    void Start()
    {
        float currentRatio = (float)Screen.width / Screen.height;
        bool isFound = false;
        // Ratios below thresholdRatio4To3 match no branch, so the camera's orthographic size is
        // left untouched and currentRes is not assigned.
        if (currentRatio >= thresholdRatio4To3) {
            if (currentRatio < thresholdRatio16To10) {
                GetComponent<Camera>().orthographicSize = res4To3;
                currentRes = res4To3;
                TimeText.transform.position = new ObscuredVector3(10, -240f, 0);

                isFound = true;
            } else if (currentRatio < thresholdRatio16To9) {
                GetComponent<Camera>().orthographicSize = res16To10;
                currentRes = res16To10;
                TimeText.transform.position = new ObscuredVector3(10, -130f, 0);

                isFound = true;
            } else if (currentRatio > thresholdRatio19_5To9) {
                GetComponent<Camera>().orthographicSize = res19_5To9;
                currentRes = res19_5To9;
                TimeText.transform.position = new ObscuredVector3(10, -55f, 0);

                isFound = true;
            } else if (currentRatio > thresholdRatio18To9) {
                GetComponent<Camera>().orthographicSize = res18To9;
                currentRes = res18To9;
                TimeText.transform.position = new ObscuredVector3(10, -75f, 0);

                isFound = true;
            } else {
                GetComponent<Camera>().orthographicSize = res16To9;
                currentRes = res16To9;
                TimeText.transform.position = new ObscuredVector3(10, -75f, 0);

                isFound = true;
            }
        }

        camPos = transform.position;
    }

    public ObscuredVector2 GetScreenSize()
    {
        // Matching is by value, so if two res fields hold the same number the earlier check wins;
        // a currentRes that matches none of them falls back to the main camera's pixel size.
        if (currentRes == res19_5To9)
            return new ObscuredVector2(2436, 1152);
        else if (currentRes == res18To9)
            return new ObscuredVector2(2160, 1080);
        else if (currentRes == res16To10)
            return new ObscuredVector2(1920, 1200);
        else if (currentRes == res16To9)
            return new ObscuredVector2(1920, 1080);
        else if (currentRes == res4To3)
            return new ObscuredVector2(2048, 1536);
        else
        {
            Debug.Log("Screen size does not exist");
            return new ObscuredVector2(Camera.main.pixelWidth, Camera.main.pixelHeight);
        }
    }

    public void ShakeCamera(float ampitude, float duration)
    {
        shakeAmpitude = ampitude;
        shakeDuration = duration;
        
        StartCoroutine(ShakeCoroutine());
    }

    IEnumerator ShakeCoroutine()
    {
        // The loop also ends while the game is paused (timeScale 0); a second ShakeCamera call
        // resets the shared duration and starts another loop that reads the same fields.
        while (shakeDuration > 0 && Time.timeScale != 0)
        {
            ObscuredVector2 shakePos = (ObscuredVector2)(Random.insideUnitCircle * shakeAmpitude * 10);
            transform.position = new ObscuredVector3(camPos.x + shakePos.x, camPos.y + shakePos.y, camPos.z);

            shakeDuration -= Time.deltaTime;

            yield return new WaitForEndOfFrame();
        }

        transform.position = camPos;
    }
}
