using UnityEngine;

/// <summary>
/// 조합 결과 팝업. 최대 보기 버튼을 누르고 있는 동안 결과를 크게(전체 보기) 보여준다.
/// </summary>
public class CombinationResultPopup : HDPopup.PopupBase
{
	// 평소 결과 화면
	public GameObject NormalViewObject;
	// 전체 보기 화면
	public GameObject MaxViewObject;

	public void MaxView(bool isMax)
	{
		MaxViewObject.SetActive(isMax);
		NormalViewObject.SetActive(!isMax);
	}
}
