using HDDefine;
using HDPopup;

/// <summary>
/// 랭커의 파티 정보 팝업. 일반 던전이면 일반 던전 다섯 줄을, 스페셜 던전이면 그 던전 한 줄을 보여준다.
/// </summary>
public class RankingInfoPopup : PopupBase
{
	public HDLabel NickNameLabel;
	public RankingInfoCell[] InfoCells;

	public void Setting(RankerPool rp, DungeonType dType)
	{
		NickNameLabel.ForceText(rp.strNickName);
		for (int i = 0; i < InfoCells.Length; i++)
		{
			// 일반 던전 0~4 는 i 번째 줄, 스페셜 던전은 첫 줄만
			DungeonType rowType = dType < DungeonType.GoldDungeon ? (DungeonType)i : dType;
			bool show = dType < DungeonType.GoldDungeon ? i < 5 : i == 0;
			InfoCells[i].gameObject.SetActive(show);
			if (show)
			{
				HDStruct.RankingData row;
				rp.vRankingList.TryGetValue(rowType, out row);
				InfoCells[i].Setting(rowType, row);
			}
		}
	}
}
