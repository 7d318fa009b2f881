using UnityEngine;

/// 화면(던전 뷰) 전환 관리자. 로딩 벽을 띄우고 불러오기 콜백, 끝난 뒤 콜백 순으로 부른다.
public class HDSceneManager : MonoBehaviour
{
	public static HDSceneManager instance;

	public delegate void CallbackDelegate();

	// 전환 중 화면을 가리는 로딩 벽
	public GameObject LoadingWallObject;
	public int mLoadingWallIndex;

	void Awake()
	{
		instance = this;
	}

	/// 로딩 벽의 종류를 정하고 띄운다.
	public void loadingWallSetting(int index)
	{
		mLoadingWallIndex = index;
		if (LoadingWallObject != null)
			LoadingWallObject.SetActive(true);
	}

	/// 불러오기 콜백 → 끝난 뒤 콜백 순으로 실행하고 로딩 벽을 내린다.
	public void ChangeView(CallbackDelegate loadMethod, CallbackDelegate finishedMethod)
	{
		if (loadMethod != null)
			loadMethod();
		if (finishedMethod != null)
			finishedMethod();
		if (LoadingWallObject != null)
			LoadingWallObject.SetActive(false);
	}
}
