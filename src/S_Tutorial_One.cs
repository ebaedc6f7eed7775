/*
 * Tutorial step with no setup and no scripted routine: all three overrides finish immediately.
 */
using System.Collections;
using UnityEngine;

public class S_Tutorial_One : S_Tutorial
{
    public override IEnumerator InitializeController()
    {
        yield break;
    }

    public override IEnumerator PostInitSetting()
    {
        yield break;
    }

    public override IEnumerator TutorialRoutine()
    {
        yield break;
    }
}
