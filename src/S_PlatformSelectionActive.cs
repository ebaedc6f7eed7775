/*
 * Shows a platform's selection cue: when active it enables the animator and glow and shows an
 * arrow for an empty platform or a replace icon for an occupied one, and when inactive it plays
 * Idle and hides both.
 */
using UnityEngine;
using UnityEngine.UI;

public class S_PlatformSelectionActive : MonoBehaviour
{
    [Header("References")]
    public Animator anim;

    public SpriteRenderer glow;
    public SpriteRenderer arrow;
    public SpriteRenderer replaceIcon;

    public void SetStateActive(bool value, bool isReplace)
    {
        anim.enabled = value;
        glow.enabled = value;

        if (value)
        {
            if (!isReplace)
            {
                anim.Play("Arrow");
                arrow.enabled = true;
                replaceIcon.enabled = false;
            }
            else
            {
                anim.Play("Replace");
                arrow.enabled = false;
                replaceIcon.enabled = true;
            }

            anim.Play("Glow");
        }
        else
        {
            anim.Play("Idle");
            arrow.enabled = false;
            replaceIcon.enabled = false;
        }
    }

    /// <summary>
    /// Only the arrow is tinted; the replace icon keeps its own color.
    /// </summary>
    public void SetArrowColor(Color color)
    {
        arrow.color = color;
    }
}
