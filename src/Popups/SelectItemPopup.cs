using System.Collections.Generic;
using HDDefine;
using HDPopup;

/// <summary>
/// 덱의 무기 자리(DataManager.mSelectItemOrder)에 넣을 인벤토리 무기를 고르는 팝업.
/// </summary>
public class SelectItemPopup : PopupBase
{
	// 고를 수 있는 무기의 인벤토리 번호 (UniversalIndex)
	public List<int> vItemList = new List<int>();

	/// limit 이 None 이면 모든 등급. exceptDeckItem 이면 이 덱의 다른 자리에 낀 무기는 뺀다.
	public void Setting(LimitGradeType limit, bool exceptDeckItem)
	{
		DataManager DM = DataManager.instance;
		int[] deckItems = DM.vDeckStorage[DM.mDeckType].ItemIndexs;
		vItemList.Clear();
		foreach (UniversalObject uo in DM.vInventoryList)
		{
			if (limit != LimitGradeType.None && uo.stat.sGrade.Value > (int)limit)
				continue;
			if (exceptDeckItem && System.Array.IndexOf(deckItems, uo.UniversalIndex) != -1)
				continue;
			vItemList.Add(uo.UniversalIndex);
		}
	}

	/// 목록의 order 번째 무기를 덱 자리에 넣고 덱 팝업을 다시 그린다
	public void ClickItem(int order)
	{
		DataManager DM = DataManager.instance;
		DM.vDeckStorage[DM.mDeckType].ItemIndexs[DM.mSelectItemOrder] = vItemList[order];
		SelectDeckPopup deck = PopupManager.instance.GetPopup<SelectDeckPopup>(PopupType.SelectDeckPopup);
		if (deck != null)
			deck.Refresh();
		ClosePopup();
	}
}
