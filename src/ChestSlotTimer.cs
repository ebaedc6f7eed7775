/*
 * At start, caches the player data from C_PlayerManager and the chest static data from
 * D_AllStaticDatas, then reads the player's owned chest list; the slot cap is four.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChestSlotTimer : MonoBehaviour
{
	public D_PlayerData playerdata;
	public ChestStaticInfoData cheststaticinfodata;

	ChestStaticInfo[] ChestStatic;
	D_PlayerData _playerdata;
	public ChestStaticData chestStaticInfoData;
	

	private int maxChestSlot = 4;
	// Use this for initialization
	void Start () {
		_playerdata = C_PlayerManager.Instance.playerData;
		chestStaticInfoData = D_AllStaticDatas.GetAllChestStaticData ();

		List<PD_OwnedChestInfo> allOwnedChest = _playerdata.ChestOwned.allOwnedChest;
	}
}
