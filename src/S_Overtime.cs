/*
 * Stops the Animator and hides the child Img_Sprite image; the object stays active.
 */
using UnityEngine;
using UnityEngine.UI;

public class S_Overtime : MonoBehaviour
{
    public void DisableAnim()
    {
        this.GetComponent<Animator>().enabled = false;
        this.transform.Find("Img_Sprite").GetComponent<Image>().enabled = false;
    }
}
