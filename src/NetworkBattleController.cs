/*
 * Relays one player's battle actions to the other client over Photon and replays received actions
 * through the tower controller. Each public method sends an RPC to the other players, and the
 * matching PunRPC method on the receiving side rebuilds the arguments and applies them. Update
 * ends the match when the matchmaking manager reports a disconnect, destroying the disconnected
 * side's main battery.
 */
using System.Collections.Generic;
using UnityEngine;
using Firebase.Analytics;
using CodeStage.AntiCheat.ObscuredTypes;

public class NetworkBattleController : MonoBehaviour {

    [SerializeField]
    private C_Tower towerController;

    [SerializeField]
    private S_BattleBattery myMainBattery;

    [SerializeField]
    private S_BattleBattery otherMainBattery;

    public bool matchStart { get; set; }

    private PhotonView myPhotonView;

    public static NetworkBattleController instance;

    private void Awake()
    {
        // Static handle read by other scripts; each Awake overwrites it, so the most recently
        // woken instance wins.
        instance = this;
        myPhotonView = GetComponent<PhotonView>();
        matchStart = false;
    }

    void Update () {
        if (!matchStart || MatchmakingManager.instance == null)
            return;

        // The opponent disconnect is tested first, so if both flags are set only the opponent's
        // battery is destroyed.
        if (MatchmakingManager.instance.otherDisconnected)
        {
            MatchmakingManager.instance.SetGameFinish(true);
            otherMainBattery.DestroySelf();
        }
        else if (MatchmakingManager.instance.selfDisconnected)
        {
            MatchmakingManager.instance.SetGameFinish(true);
            myMainBattery.DestroySelf();
        }
    }

    public void PlaceHero(HeroCard _heroCard, int _platformId)
    {
        // The hero card travels as JSON text and is parsed back with JsonUtility in RPCPlaceHero.
        myPhotonView.RPC("RPCPlaceHero", PhotonTargets.Others, JsonUtility.ToJson(_heroCard), _platformId);
    }

    public void AddBulletForUnit(int _platform, int _bulletCharge)
    {
        myPhotonView.RPC("RPCAddBulletForUnit", PhotonTargets.Others, _platform, _bulletCharge);
    }

    public void AddYellowBulletForUnit(int _platform, int _bulletCharge)
    {
        myPhotonView.RPC("RPCAddYellowBulletForUnit", PhotonTargets.Others, _platform, _bulletCharge);
    }

    public void ActiveSpecialForOther(int _platform)
    {
        myPhotonView.RPC("RPCActiveSpecialForOther", PhotonTargets.Others, _platform);
    }

    public void PlaceConsumable(ConsumableType _type, Vector3 _position, object[] _initArgs)
    {
        // The init arguments go as bytes from NetworkHelper.Serialize and the position as a float
        // array; RPCPlaceConsumable decodes both with the matching helpers.
        byte[] convertedObj = NetworkHelper.Serialize(_initArgs);

        myPhotonView.RPC("RPCPlaceConsumable", PhotonTargets.Others, (int)_type, 
            NetworkHelper.Vector3ToFloatArray(_position), convertedObj);
    }

    #region RPC List
    [PunRPC]
    private void RPCPlaceHero(string _heroCard, int _platformId)
    {
        HeroCard heroCard = JsonUtility.FromJson<HeroCard>(_heroCard);
        towerController.PlaceHero(heroCard, _platformId, false, true, null, false, true);
    }

    [PunRPC]
    private void RPCAddBulletForUnit(int _platform, int _bulletCharge)
    {
        S_Unit unit = null;

        // Scans every unit and keeps the last one whose platform id matches; if none match, the
        // RPC does nothing.
        for (int i = 0; i < towerController.unitList.Count; i++)
        {
            if (towerController.unitList[i].unitPlatform.platformId == _platform)
                unit = towerController.unitList[i];
        }

        if(unit != null)
        {
            // BulletInfo gets false here and true in the yellow variant.
            unit.AddBullet(new BulletInfo(_bulletCharge, false), false);
        }
    }

    [PunRPC]
    private void RPCAddYellowBulletForUnit(int _platform, int _bulletCharge)
    {
        S_Unit unit = null;

        for (int i = 0; i < towerController.unitList.Count; i++)
        {
            if (towerController.unitList[i].unitPlatform.platformId == _platform)
                unit = towerController.unitList[i];
        }

        if (unit != null)
        {
            unit.AddBullet(new BulletInfo(_bulletCharge, true), false);
        }
    }

    [PunRPC]
    private void RPCActiveSpecialForOther(int _platform)
    {
        Debug.Log("RPCActiveSpecialForOther");
        S_Unit unit = null;

        for (int i = 0; i < towerController.unitList.Count; i++)
        {
            if (towerController.unitList[i].unitPlatform.platformId == _platform)
                unit = towerController.unitList[i];
        }

        if (unit != null)
        {
            unit.ActivateSpecial(false);
        }
    }


    [PunRPC]
    private void RPCPlaceConsumable(int _type, float[] _position, byte[] _initArgs)
    {
        ConsumableType type = (ConsumableType)_type;
        // The X coordinate is negated, mirroring the sender's position, so a consumable sent at x
        // = 2.5 is placed at x = -2.5 here.
        _position[0] *= -1;
        object[] initArgs = NetworkHelper.Deserialize<object[]>(_initArgs);

        // PlaceConsumable returns the created object, which is then initialized with the
        // deserialized arguments.
        towerController.PlaceConsumable(type, NetworkHelper.FloatArrayToVector3(_position)).InitializeConsumableObject(initArgs);
    }
    #endregion
}
