/*
 * Magic cube effect: on Start it sets up the energy power-up and plays the cube's sound. Only a
 * tower of PLAYER control type gets the power-up; other control types return early. A player keeps
 * one energy effect under its hand panel: a new one is made when none exists, and otherwise the
 * existing one has its duration reset.
 */
using UnityEngine;

// Magic Cube Actual Obj
public class S_ConObj_MagicCube : S_Consumable
{
    public GameObject energyEffect;
    public GameObject tangramEffect;

    private ConsumableInitInfo initInfo;
    
    void Start()
    {
        ActivatePowerUp();

        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SFX_Item_MagicCube);
        }
    }

    public override void InitializeConsumableObject(params object[] args)
    {
        if (0 < args.Length)
        {
            initInfo = (ConsumableInitInfo)args[0];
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
        
    }

    private void ActivatePowerUp()
    {
        switch (controllerTower.controlType)
        {
            case ControlPanelType.PLAYER:
                {
                    // Found by the (Clone) suffix that Unity gives instantiated copies.
                    Transform energyPowerUp = ((C_TowerControl_Player)controllerTower.towerControl).panelHand.transform.Find(energyEffect.name + "(Clone)");

                    if (energyPowerUp == null)
                    {
                        GameObject energyEffectInstance = Instantiate(energyEffect, new Vector3(-85, -333, 0), Quaternion.identity);
                        // With worldPositionStays false, the instantiated position values become
                        // the local position under the hand panel.
                        energyEffectInstance.transform.SetParent(((C_TowerControl_Player)controllerTower.towerControl).panelHand.transform, false);
                        S_ConEnergy_MagicCube energyCon = energyEffectInstance.GetComponent<S_ConEnergy_MagicCube>();
                        energyCon.InitMagicCube(controllerTower);
                        // Both calls come before the effect's Start, so its tick count and energy
                        // per tick are set before it computes its duration; without init info it
                        // keeps its defaults.
                        if (initInfo != null)
                        {
                            energyCon.InitializeConsumableObject(initInfo);
                        }
                    }
                    else
                    {
                        energyPowerUp.gameObject.GetComponent<S_ConEnergy_MagicCube>().RefreshEnergyDuration();
                    }
                }
                break;
            default:
                return;
        }

        Debug.Log("Instantiate Power up ...");
    }
}
