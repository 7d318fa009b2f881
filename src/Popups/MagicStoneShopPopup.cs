using System.Collections.Generic;
using UnityEngine;
using HDPopup;

/// <summary>
/// 마법석 상점 팝업. 판매 중인 마법석 상품마다 MagicStoneCell 하나를 보여준다.
/// </summary>
public class MagicStoneShopPopup : PopupBase
{
	public Transform MagicStoneGrid;

	List<MagicStoneCell> vMagicStoneCellList = new List<MagicStoneCell>();

	protected override void StartPopup()
	{
		MagicStoneInitialize();
	}

	public void MagicStoneInitialize()
	{
		SetMagicStoneCells(MagicStoneGrid, vMagicStoneCellList);
	}

	/// <summary>
	/// 마법석 표의 줄마다 셀 하나를 Setting 한다. 한 번만 살 수 있는 이벤트 상품(0, 1)은 산 뒤에,
	/// 두 번 살 수 있는 2번은 두 번 산 뒤에 빠진다. 남는 셀은 숨긴다.
	/// </summary>
	public static void SetMagicStoneCells(Transform grid, List<MagicStoneCell> cells)
	{
		DataManager DM = DataManager.instance;
		int used = 0;
		for (int i = 0; i < DM.mMagicStoneStoreData.GetCount(); i++)
		{
			if (i < 3 && DM.vMagicStoneBuyCountList[i] >= (i == 2 ? 2 : 1))
			{
				continue;
			}
			if (used == cells.Count)
			{
				GameObject go = new GameObject("MagicStoneCell" + used);
				go.transform.SetParent(grid);
				MagicStoneCell newCell = go.AddComponent<MagicStoneCell>();
				Engine.FillSerializedFields(newCell);
				cells.Add(newCell);
			}
			cells[used].gameObject.SetActive(true);
			cells[used].Setting(i);
			used++;
		}
		for (int i = used; i < cells.Count; i++)
		{
			cells[i].gameObject.SetActive(false);
		}
	}
}
