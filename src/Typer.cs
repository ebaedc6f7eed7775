using System.Collections;
using UnityEngine.UI;

/// <summary>
/// A plain class, not a MonoBehaviour, so a MonoBehaviour must start the returned coroutine.
/// </summary>
public class Typer
{
    /// <summary>
    /// Adds a 'and-out' typing animation effects for input text.
    /// </summary>
    /// <param name="textObject">Textbox of which will be playing Type Effects.</param>
    /// <param name="message">Text content for typing.</param>
    /// <param name="startDelay">Start delay in seconds</param>
    /// <param name="typeDelay">Typing speed in float formated seconds.</param>
    /// <returns></returns>
    public IEnumerator Type ( Text textObject, string message, float startDelay , float typeDelay )
    {
        yield return new UnityEngine.WaitForSeconds ( startDelay );                  // add delay before Typing Effects

        // Runs to i == Length inclusive: i = 0 shows empty text and the last step shows all of it.
        // A 5-character message takes 6 steps of typeDelay after startDelay.
        for ( int i = 0; i <= message.Length; i++ )
        {
            textObject.text = message.Substring ( 0, i );                            // changes text char by char
            yield return new UnityEngine.WaitForSeconds ( typeDelay );               // sync time
        }
    }
}
