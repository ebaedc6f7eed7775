/*
 * Spawns a calling unit from a consumable card. It first creates the unit hidden under this object
 * and replaces any earlier calling unit of the tower. It then moves to the nearest platform and
 * plays a hero beam. When the beam ends, the unit is moved onto the platform, initialized and
 * shown, and it decays after its lifetime. This object then removes itself.
 */
using UnityEngine;

public class S_ConObj_CallingCard : S_Consumable
{
    private S_HeroBeam _heroBeam;
    private S_CallingUnit _unitInstance;
    private CallingCardInitInfo _initInfo;
    private S_BattlePlatform _targetPlatform;

	public override void InitializeConsumableObject(params object[] args)
    {
        // With no arguments nothing is set up, and OnCallingBeamEnd is never hooked.
        if(args.Length > 0)
        {
            _initInfo = (CallingCardInitInfo)args[0];

            if(Locator.AudioManager != null)
            {
                Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SFX_Teleport);
            }

            _unitInstance = Instantiate(Resources.Load<GameObject>(D_AllStaticDatas.GetCallingUnitPrefabLoadPath(_initInfo.unitType)))
                .GetComponent<S_CallingUnit>();
            _unitInstance.gameObject.SetActive(false);
            _unitInstance.SetCallingCardInitInfo(_initInfo);
            _unitInstance.transform.SetParent(transform, false);
            
            // Only x takes the tower's direction, so the beam offset is mirrored for a tower
            // facing the other way.
            Vector3 beamEndPosition = new Vector3(controllerTower.direction.x, 1f, 1f);

            //There can only be 1 attack unit out
            if(controllerTower.consumableInstance != null)
            {
                // Only one calling unit per tower: the previous instance is destroyed before the
                // new one is recorded.
                Destroy(controllerTower.consumableInstance.gameObject);
            }

            controllerTower.consumableInstance = _unitInstance.gameObject;

            //Get the nearest platform to spawn at
            _targetPlatform = controllerTower.GetClosestPlatform(transform.position);
            transform.position = _targetPlatform.transform.position;

            //Initialize hero beam
            _heroBeam = Instantiate(controllerTower.heroBeamPrefab, transform, false).GetComponent<S_HeroBeam>();
            _heroBeam.transform.position = _unitInstance.transform.position;
            // Scales the local offset by the direction vector, e.g. direction.x of -1 flips the x
            // offset.
            _heroBeam.transform.localPosition = Vector3.Scale(_heroBeam.transform.localPosition, beamEndPosition);
            _heroBeam.Initialize(_unitInstance, new Vector3(0f, 0f, 0f));
            _heroBeam.OnBeamEnd += OnCallingBeamEnd;
        }
    }

    public void OnCallingBeamEnd(S_TowerObject instance)
    {
        // The beam is detached so it survives when this object is destroyed below.
        _heroBeam.transform.SetParent(null);
        // With worldPositionStays false the unit keeps its local position, now relative to the
        // target platform.
        _unitInstance.transform.SetParent(_targetPlatform.transform, false);
        _unitInstance.InitializeCallingUnit(controllerTower, _initInfo.unitType);
        _unitInstance.gameObject.SetActive(true);
        _unitInstance.StartCoroutine(_unitInstance.Decay(_unitInstance.unitLifeTime));
        // The unit and beam are already reparented, so destroying this holder leaves both alive.
        Destroy(gameObject);
    }
}
