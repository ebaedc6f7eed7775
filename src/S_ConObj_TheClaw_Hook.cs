/*
 * A claw animation that either lowers a unit into place or lifts a unit away and destroys it.
 * InitTheClaw stores the target and starts one of two coroutines. Both move the claw up by
 * startingOffsetY, lower it back to its original height, play an Animator state, wait half a
 * second, then raise it to pullYDistance above the original height. The drop carries the unit down
 * and then destroys the claw. The pull carries the unit up and then destroys the unit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class S_ConObj_TheClaw_Hook : MonoBehaviour
{
    public float startingOffsetY;
    public float pullYDistance;
    public float pullSpeed;
    public float dropSpeed;
    S_Unit _targetUnit;

    public void InitTheClaw(S_Unit thisUnit, bool isPull)
    {
        _targetUnit = thisUnit;
        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SFX_Item_Claw_Move);
        }
        if (isPull)
            StartCoroutine(PullRoutine());
        else
            StartCoroutine(DropRoutine());
    }
    IEnumerator DropRoutine()
    {
        var originY = transform.position.y;
        var startY = originY + startingOffsetY;
        var targetY = transform.position.y + pullYDistance;

        // The offset is taken before the claw moves, so the unit keeps the same position relative
        // to the claw while it is carried.
        var unitPosOffset = transform.position - _targetUnit.transform.position;
        var targetOriginPos = _targetUnit.transform.position;

        var tempPos = transform.position;
        tempPos.y = startY;
        transform.position = tempPos;

        var targetEndPos = transform.position;
        _targetUnit.transform.position = transform.position;

        // The last frame can step below originY, so both objects are snapped to exact positions
        // after the loop.
        while (transform.position.y > originY)
        {
            yield return null;
            targetEndPos.y -= dropSpeed * Time.deltaTime;
            transform.position = targetEndPos;
            if (_targetUnit != null)
            {
                _targetUnit.transform.position = targetEndPos - unitPosOffset;
            }
        }
        if (_targetUnit != null)
            _targetUnit.transform.position = targetOriginPos;

        // The claw waits at the unit's original position for half a second. The rise then
        // continues from targetEndPos, where the descent ended.
        transform.position = targetOriginPos;
        GetComponent<Animator>().Play("ACl_ClawEnd");

        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SFX_Item_Claw_Place);
        }


        yield return new WaitForSeconds(0.5f);
        // The rise takes about pullYDistance / pullSpeed seconds. For example, a distance of 5 at
        // a speed of 10 takes about 0.5 s.
        while (transform.position.y < targetY)
        {
            yield return null;
            targetEndPos.y += pullSpeed * Time.deltaTime;
            transform.position = targetEndPos;
        }


        Destroy(gameObject);
        yield return null;
    }

    IEnumerator PullRoutine()
    {
        // With no target the coroutine ends before the claw moves.
        if (_targetUnit == null)
            yield break;

        var originY = transform.position.y;
        var startY = originY + startingOffsetY;
        var targetY = transform.position.y + pullYDistance;

        var unitPosOffset = transform.position - _targetUnit.transform.position;
        var targetOriginPos = _targetUnit.transform.position;


        var tempPos = transform.position;
        tempPos.y = startY;
        transform.position = tempPos;
        
        var targetEndPos = transform.position;
        while (transform.position.y > originY)
        {
            yield return null;
            // The pull lowers the claw at pullSpeed. Only the drop uses dropSpeed.
            targetEndPos.y -= pullSpeed * Time.deltaTime;
            transform.position = targetEndPos;
        }
        transform.position = targetOriginPos;
        GetComponent<Animator>().Play("ACl_ClawStart");

        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SFX_Item_Claw_Grab);
        }

        yield return new WaitForSeconds(0.5f);
        while (transform.position.y < targetY)
        {
            yield return null;
            targetEndPos.y += pullSpeed * Time.deltaTime;
            transform.position = targetEndPos;
            // The unit is carried only while it still exists, since it can be destroyed elsewhere
            // during the lift.
            if (_targetUnit != null)
            {
                _targetUnit.transform.position = targetEndPos - unitPosOffset;
            }
        }
        if (_targetUnit != null)
        {
            // The unit is notified before its GameObject is destroyed.
            _targetUnit.OnUnitDestroyed();
            Destroy(_targetUnit.gameObject);
        }
    }
}
