using UnityEngine;
using HDDefine;

/// <summary>
/// 던전 하나의 화면과 진행 상태. 일반 던전 0~4 는 각자 하나를 갖고, 스페셜 던전은 GoldDungeon 아래의
/// 하나를 같이 쓴다 (JoinSpecialDungeon 이 고른 던전으로 맞춘다).
/// </summary>
public class DungeonObject : MonoBehaviour
{
	public DungeonType mDungeonType;
	public HDStruct.DungeonData mDungeonData;

	// 장착 무기 슬롯 5개 (mDungeonData.mUseEquipIndex 의 인벤토리 무기)
	public DungeonEquipObject[] mDungeonEquipObjects;
	public HDLabel RepairTicketLabel;

	// 스페셜 던전 한 판의 상태: 남은 시간, 얻은 속성석과 골드, 상대 몬스터 (전투가 채운다)
	public float SpecialDungeonEndTime;
	public int SpecialDungeonStone;
	public int SpecialDungeonGold;
	public DungeonMonster mMonsterData = new DungeonMonster();

	// 불러오기가 끝나 진행 중인지
	public bool mPlayFlag;

	/// 화면 전환의 불러오기: 이 던전을 보이는 던전으로 하고 장비와 공용 UI 를 맞춘다.
	public void LoadMethod()
	{
		DataManager DM = DataManager.instance;
		DM.mNowViewDungeon = mDungeonType;
		DM.mTownView = false;
		foreach (DungeonObject dungeon in DM.mDungeonObjectList.Values)
		{
			dungeon.mPlayFlag = false;
			dungeon.gameObject.SetActive(dungeon == this);
		}
		EquipRefresh();
		CommonUIRefresh();
	}

	/// 화면 전환이 끝난 뒤: 진행을 시작하고 스페셜 던전이면 하단 메뉴를 막는다.
	public void FinishedMethod()
	{
		mPlayFlag = true;
		DataManager.instance.GM.SpecialDungeonBottomBlock.SetActive((int)mDungeonType >= (int)DungeonType.GoldDungeon);
	}

	public void EquipRefresh()
	{
		for (int i = 0; i < mDungeonEquipObjects.Length; i++)
		{
			int index = mDungeonData.mUseEquipIndex[i];
			mDungeonEquipObjects[i].Setting(index == -1 ? null : DataManager.instance.GetInventoryItem(index));
		}
	}

	/// 자동 수리권 표시 (무한 수리면 ∞)
	public void CommonUIRefresh()
	{
		DataManager DM = DataManager.instance;
		RepairTicketLabel.ForceText(DM.InfiniteAutoRepairFlag ? "∞" : DM.sAutoRepairTicket.Value.ToString());
	}

	/// 자동 수리: 닳은 장착 무기를 수리권 하나씩 써서 (무한 수리면 그냥) 내구도를 채운다.
	public void RepairRefresh()
	{
		DataManager DM = DataManager.instance;
		foreach (DungeonEquipObject equip in mDungeonEquipObjects)
		{
			if (equip.mUO == null || equip.mUO.stat.sDurability.Value >= equip.mUO.stat.sDurabilityMax.Value)
				continue;
			if (!DM.InfiniteAutoRepairFlag)
			{
				if (DM.sAutoRepairTicket.Value <= 0)
					break;
				DM.sAutoRepairTicket.Value--;
			}
			equip.mUO.stat.sDurability.Value = equip.mUO.stat.sDurabilityMax.Value;
		}
		CommonUIRefresh();
	}
}

/// 던전의 무기 슬롯 하나
public class DungeonEquipObject : MonoBehaviour
{
	public UniversalObject mUO;
	public UISprite AttributeSprite;

	public void Setting(UniversalObject uo)
	{
		mUO = uo;
		AttributeSprite.gameObject.SetActive(uo != null);
		if (uo == null)
			return;
		AttributeSprite.spriteName = RankingInfoCell.GetAttributeName(DataManager.instance.mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mAttributeType);
	}
}

/// 스페셜 던전에서 상대하는 몬스터 (드래곤 레이드의 남은 체력)
public class DungeonMonster
{
	public long HP;
}
