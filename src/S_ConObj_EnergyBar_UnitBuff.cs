/*
 * Energy bar unit buff: the first unit of its own tower that it touches gets an aura visual and a
 * skill-gain stat modifier for duration seconds. The buff object is then destroyed, so each buff
 * affects one unit.
 */
using UnityEngine;

public class S_ConObj_EnergyBar_UnitBuff : S_Consumable
{
    public GameObject visualPrefab;

    [Header("Consumable Setting")]
    public int skillGainIncrement = 1;
    public float duration = 15;

    public override void InitializeConsumableObject(params object[] args)
    {
        if (0 < args.Length)
        {
            ConsumableInitInfo consumableInitInfo = (ConsumableInitInfo)args[0];
            duration = (float)consumableInitInfo.var1;
            // var2 is floored, so 2.7 gives a skill gain of 2.
            skillGainIncrement = Mathf.FloorToInt((float)consumableInitInfo.var2);
        }
    }

    protected override void OnHitBattery(S_BattleBattery battery)
    {

    }
    protected override void OnHitBullet(S_UnitBullet bullet)
    {
        
    }
    protected override void OnHitUnit(S_Unit unit)
    {
        if (unit.towerId == towerId)
        {
            GameObject visualInst = Instantiate(visualPrefab, transform.position, Quaternion.identity);
            visualInst.transform.SetParent(unit.transform, true);
            // Multiplying x by the tower's direction.x mirrors the aura to the tower's facing; a
            // value of -1 flips it.
            visualInst.transform.localScale = Vector3.Scale(visualInst.transform.localScale, new Vector3(controllerTower.direction.x, 1, 1));
            visualInst.GetComponent<Animator>().SetInteger("AuraColorCode", (int)unit.heroType);

            // Both of the last two callbacks play the visual's End state.
            unit.AddStatsModifier(new SkillGainSM(skillGainIncrement, duration, null,
                () => { visualInst.GetComponent<Animator>().Play("End"); },
                () => { visualInst.GetComponent<Animator>().Play("End"); }));
            Destroy(this.gameObject);
        }
    }

    
}
