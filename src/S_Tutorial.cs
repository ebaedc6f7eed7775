/*
 * Base for tutorial controllers, adding an abstract routine that runs the tutorial's steps.
 */
using System.Collections;
using UnityEngine;

public abstract class S_Tutorial : C_GameController
{
    public abstract IEnumerator TutorialRoutine();
}
