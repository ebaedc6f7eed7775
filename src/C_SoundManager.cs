/*
 * MonoBehaviour whose only method is private and empty.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class C_SoundManager : MonoBehaviour {
    private void PlayMainMenuBGM () {
    }
}
