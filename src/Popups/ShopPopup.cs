/*
 * Shop popup with three tabs, only one of them shown at a time. It opens on the magic stone tab
 * and fills the gamble counts once. The package tab reloads its list from StoreManager on every
 * click and lays the list out in a pool of PackageCell objects, which grows as needed and is
 * reused across clicks.
 */
using System.Collections.Generic;
using UnityEngine;
using HDPopup;
using HDStruct;

/// <summary>
/// 상점 팝업: 마법석 탭, 패키지 탭, 뽑기 탭.
/// </summary>
public class ShopPopup : PopupBase
{
	public GameObject MagicStoneTabObject;
	public GameObject PackageTabObject;
	public GameObject GambleTabObject;

	public Transform MagicStoneGrid;
	public Transform PackageGrid;

	// 뽑기 탭: 보유 마법석과 뽑기권 수
	public HDLabel GambleCashLabel;
	public HDLabel GambleNormalTicketLabel;
	public HDLabel GambleBestTicketLabel;

	// 패키지 탭에 보이는 패키지 (보이는 순서 -> 같은 패키지 번호의 줄들)
	public Dictionary<int, List<PackageStoreData>> vPackageDataList;

	List<MagicStoneCell> vMagicStoneCellList = new List<MagicStoneCell>();
	List<PackageCell> vPackageCellList = new List<PackageCell>();

	protected override void StartPopup()
	{
		ClickMagicStone();
		GambleTabRefresh();
	}

	public void ClickMagicStone()
	{
		MagicStoneTabObject.SetActive(true);
		PackageTabObject.SetActive(false);
		GambleTabObject.SetActive(false);
		// A static helper of MagicStoneShopPopup fills the magic stone grid, using this popup's
		// cell list.
		MagicStoneShopPopup.SetMagicStoneCells(MagicStoneGrid, vMagicStoneCellList);
	}

	public void ClickPackage()
	{
		MagicStoneTabObject.SetActive(false);
		PackageTabObject.SetActive(true);
		GambleTabObject.SetActive(false);

		PackageListSetting();

		for (int i = 0; i < vPackageDataList.Count; i++)
		{
			// A new cell is created only when the index reaches the pool size, so the pool grows
			// one cell at a time. For example, with 5 cells and 3 packages, cells 0 to 2 are set
			// up and the next loop hides cells 3 and 4.
			if (i == vPackageCellList.Count)
			{
				GameObject go = new GameObject("PackageCell" + i);
				go.transform.SetParent(PackageGrid);
				PackageCell newCell = go.AddComponent<PackageCell>();
				Engine.FillSerializedFields(newCell);
				vPackageCellList.Add(newCell);
			}
			vPackageCellList[i].gameObject.SetActive(true);
			vPackageCellList[i].Init(i, this);
		}
		for (int i = vPackageDataList.Count; i < vPackageCellList.Count; i++)
		{
			vPackageCellList[i].gameObject.SetActive(false);
		}
	}

	public void GambleTabRefresh()
	{
		DataManager DM = DataManager.instance;
		GambleCashLabel.ForceText(string.Format(Common.numberFormat, DM.sCash.Value));
		GambleNormalTicketLabel.ForceText(string.Format(Common.numberFormat, DM.sGambleNormal.Value));
		GambleBestTicketLabel.ForceText(string.Format(Common.numberFormat, DM.sGambleBest.Value));
	}

	// 패키지 목록은 결제 때와 같은 규칙으로 StoreManager 가 만든다
	void PackageListSetting()
	{
		HDStore.StoreManager.instance.PackageInit();
		vPackageDataList = HDStore.StoreManager.instance.vPackageDataList;
	}
}
