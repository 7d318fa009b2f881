using System.Collections.Generic;
using HDDefine;
using HDPopup;

/// <summary>
/// 덱의 영웅 자리(DataManager.mSelectHeroOrder)에 넣을 직업을 고르는 팝업. 열린 직업만 보인다.
/// </summary>
public class SelectJobPopup : PopupBase
{
	// 고를 수 있는 직업 번호 (0 은 빈 자리라 빠진다)
	public List<int> vJobList = new List<int>();

	public void Setting()
	{
		DataManager DM = DataManager.instance;
		vJobList.Clear();
		for (int i = 1; i < DM.vHeroJobList.Count; i++)
		{
			if (DM.vHeroJobList[i].bIsOpened)
				vJobList.Add(i);
		}
	}

	/// 목록의 order 번째 직업을 덱 자리에 넣고 덱 팝업을 다시 그린다
	public void ClickJob(int order)
	{
		DataManager DM = DataManager.instance;
		DM.vDeckStorage[DM.mDeckType].HeroIndexs[DM.mSelectHeroOrder] = vJobList[order];
		SelectDeckPopup deck = PopupManager.instance.GetPopup<SelectDeckPopup>(PopupType.SelectDeckPopup);
		if (deck != null)
			deck.Refresh();
		ClosePopup();
	}
}
