/*
 * At start, opens BottomMainMenuPanel through Locator.UIManager and starts three coroutines. The
 * first, a second apart each time, opens LosePanel, opens OldSettingPanel, closes the bottom menu,
 * opens WinPanel and reopens the bottom menu while closing other panels. The second stops music
 * after three seconds. The third waits in three-second steps for as long as this object runs
 * coroutines.
 */
using System.Collections;
using UnityEngine;

public class SomewhereInCode : MonoBehaviour
{
    private void Start()
    {
        StartCoroutine(TestDelayMusic());
        StartCoroutine(TestDelaySound());

        Locator.UIManager.OpenPanel<BottomMainMenuPanel>();

        StartCoroutine(TestDelayOpenCloseUI());
    }

    private IEnumerator TestDelayOpenCloseUI()
    {
        yield return new WaitForSeconds(1f);

        Locator.UIManager.OpenPanel<LosePanel>();

        yield return new WaitForSeconds(1f);

        Locator.UIManager.OpenPanel<OldSettingPanel>();

        yield return new WaitForSeconds(1f);

        Locator.UIManager.ClosePanel<BottomMainMenuPanel>();

        yield return new WaitForSeconds(1f);

        Locator.UIManager.OpenPanel<WinPanel>();

        yield return new WaitForSeconds(1f);

        Locator.UIManager.OpenPanelCloseOther<BottomMainMenuPanel>();
    }

    private IEnumerator TestDelayMusic()
    {
        yield return new WaitForSeconds(3f);

        Locator.AudioManager.StopMusic();

        yield return new WaitForSeconds(2f);

        yield return new WaitForSeconds(5f);
    }

    private IEnumerator TestDelaySound()
    {
        while (true)
        {
            yield return new WaitForSeconds(3f);
        }
    }
}
