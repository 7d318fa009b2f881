using UnityEngine;
using HDPopup;

/// <summary>
/// 아이템 자동 관리 팝업. 남은 이용 시간과 사용 상태를 보여준다.
/// </summary>
public class ItemManagePopup : PopupBase
{
	public HDLabel RemainTimeLabel;
	public GameObject UseStateObject;

	protected override void EnablePopup()
	{
		Refresh();
	}

	public void Refresh()
	{
		DataManager DM = DataManager.instance;
		long remain = DM.ItemManageRemainingLongTime.Value;
		RemainTimeLabel.ForceText(string.Format(Common.HourTimeFormat, remain / 3600, remain / 60 % 60, remain % 60));
		UseStateObject.SetActive(DM.ItemManageUseFlag);
	}
}
