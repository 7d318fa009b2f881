using System.Collections.Generic;
using UnityEngine;
using HDPopup;
using HDStruct;
using HDTextLanguage;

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
	public Dictionary<int, List<PackageStoreData>> vPackageDataList = new Dictionary<int, List<PackageStoreData>>();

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

	/// <summary>
	/// 아직 사지 않은 1회 패키지(nProductType 0), 늘 파는 패키지(1), 그리고 영웅 패키지:
	/// 5성이 아닌 영웅마다 다음 강화 단계(미보유면 바로 5성) 하나, 24번부터의 미보유 영웅은 5성 하나 더.
	/// 영웅 패키지 번호는 20 + 직업 번호, nGiveType 은 미보유 24, 보유 24 + 강화 + 1 (StoreManager.PackageInit 과 같다).
	/// </summary>
	void PackageListSetting()
	{
		DataManager DM = DataManager.instance;
		vPackageDataList.Clear();

		var original = DM.mPackageStoreData.GetOriginalData();
		for (int i = 0; i < original.Count; i++)
		{
			if ((original[i][0].nProductType == 0 && DM.vPackageBuyInfo[original[i][0].nPackageNumber] == false) || original[i][0].nProductType == 1)
			{
				vPackageDataList.Add(vPackageDataList.Count, original[i]);
			}
		}

		for (int i = 1; i < DM.vHeroJobList.Count; i++)
		{
			HeroJobInfo jobinfo = DM.vHeroJobList[i];
			string jobName = TextManager.instance.GetText(DM.mHeroJobData.GetData(i).mJobName);
			if (jobinfo.nReinforce < 4)
			{
				AddHeroPackage(i, jobinfo.bIsOpened ? jobinfo.nReinforce + 1 : 0, jobName, jobinfo.bIsOpened ? 24 + jobinfo.nReinforce + 1 : 24, jobinfo.nIndex);
			}
			if (i >= 24 && jobinfo.bIsOpened == false)
			{
				AddHeroPackage(i, 0, jobName, 24, jobinfo.nIndex);
			}
		}
	}

	void AddHeroPackage(int jobIndex, int reinforce, string jobName, int giveType, int giveValue)
	{
		PackageStoreData data = new PackageStoreData();
		data.nPackageNumber = 20 + jobIndex;
		data.nInNumber = 0;
		data.nProductType = 1;
		data.strTitle = "PacakgeStore_HeroTitle";
		data.strComment = string.Format(TextManager.instance.GetText("PacakgeStore_Hero" + reinforce + "_5"), jobName);
		data.nMissionType = 0;
		data.nMissionCondition = 0;
		data.nGiveType = giveType;
		data.nGiveValue = giveValue;
		vPackageDataList.Add(vPackageDataList.Count, new List<PackageStoreData> { data });
	}
}
