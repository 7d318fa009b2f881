using System.Collections.Generic;
using HDDefine;

/// 랭킹 목록의 한 줄 (순위표 셀 데이터)
public class TopRankingCellData
{
	public string strUUID;
	public string strNickName;
	public long nScore;
}

/// 서버에서 받아 온 다른 유저의 던전별 파티 정보 (DataManager 에 캐시)
public class RankerPool
{
	public string strUUID;
	public string strNickName;
	public Dictionary<DungeonType, HDStruct.RankingData> vRankingList;
}
