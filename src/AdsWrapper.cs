/// <summary>
/// 보상형 광고 소스의 공통 틀. AdsManager 가 상태(mAdsState)를 매 프레임 읽어 결과를 처리한다.
/// </summary>
public abstract class AdsWrapper
{
	public HDDefine.AdsResultType mAdsState = HDDefine.AdsResultType.None;
	public HDDefine.AdsType mAdsType;
	public int m_playCount = 0;   // 광고 재생 횟수 (5회마다 소스 교체)

	public abstract void InitAds(string Version);
	public abstract void ReLoad();
	public abstract bool IsAvailable();
	public abstract bool IsLoading();
	public abstract bool TryShow();
	public abstract void onPause();
	public abstract void onResume();
	public abstract string getName();
}
