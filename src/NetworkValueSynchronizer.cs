/*
 * Mirrors one player's battery value and platform unit to the other client. Each client owns the
 * synchronizer whose isMaster flag matches its master-client role and streams its battery value,
 * unit hero card and unit health from it. The other client stores the received values in the
 * public properties, and Update pushes them onto the opponent's battery and platform once the
 * match has started.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class NetworkValueSynchronizer : MonoBehaviour
{
    // true : master - CU1, false : slave - CU2
    [SerializeField]
    private bool isMaster;

    [SerializeField]
    private NetworkValueSynchronizer oppoSynchronizer;

    [SerializeField]
    private S_BattleBattery myBattery;

    [SerializeField]
    private S_BattleBattery oppBattery;

    [SerializeField]
    private S_BattlePlatform myPlatform;

    [SerializeField]
    private S_BattlePlatform oppPlatform;

    private PhotonView myPhotonView;

    // Network value
    public double coreValue { get; set; }
    public HeroCard unitType { get; set; }
    public double unitHealth { get; set; }

    private bool hasSyncedMaxCoreValue;

    private void Awake()
    {
        if (PhotonNetwork.connectionState != ConnectionState.Connected)
        {
            Destroy(this.gameObject);
            return;
        }
        myPhotonView = GetComponent<PhotonView>();

        // Ownership goes to the local player only when its role matches this component's flag, so
        // the master client takes the isMaster instance and the other client the rest.
        if (isMaster && PhotonNetwork.isMasterClient)
        { 
            myPhotonView.TransferOwnership(PhotonNetwork.player);
        }
        else if (!isMaster && !PhotonNetwork.isMasterClient)
        {
            myPhotonView.TransferOwnership(PhotonNetwork.player);
        }
    }

    void Start () {
        // These values of -1 hold until the first stream read replaces them.
        coreValue = -1;
        unitHealth = -1;
    }
	
	void Update ()
    {
        if (!NetworkBattleController.instance.matchStart)
            return;

        if (PhotonNetwork.connectionState != ConnectionState.Connected)
            return;

        // Sync with other
        if(!myPhotonView.isMine)
        {
            if(!hasSyncedMaxCoreValue)
            {
                // The first synced value also sets the opponent battery's maximum, passed for both
                // arguments, just once.
                hasSyncedMaxCoreValue = true;
                oppBattery.SetCoreMaxValue(coreValue, coreValue);
            }
            oppBattery.SyncBatteryValue(coreValue);
            if(unitType != null)
                oppPlatform.SyncUnit(unitType);
            if(oppPlatform.Unit != null)
                oppPlatform.Unit.SyncHealth(unitHealth);
        }
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if(stream.isWriting)
        {
            stream.SendNext(myBattery.GetBatteryValue());
            // The three SendNext calls must match the three ReceiveNext reads in order: battery
            // value, hero card JSON or null for an empty platform, then health or 0.
            stream.SendNext(myPlatform.Unit == null ? null : JsonUtility.ToJson(myPlatform.Unit.GetHeroCardFromCurrent()));
            stream.SendNext(myPlatform.Unit == null ? 0d : myPlatform.Unit.Health);
        }
        else
        {
            coreValue = (double)stream.ReceiveNext();
            // A null entry means the sender's platform had no unit, which clears unitType.
            var unitTypeJson = stream.ReceiveNext() as string;
            if(unitTypeJson != null)
            {
                unitType = JsonUtility.FromJson<HeroCard>(unitTypeJson);
            }
            else
            {
                unitType = null;
            }
            unitHealth = (double)stream.ReceiveNext();
        }
    }
}
