using UnityEngine;
using HDPopup;

/// <summary>
/// 예/아니오 선택 팝업. 누른 버튼의 델리게이트를 부른다.
/// </summary>
public class SelectPopup : PopupBase
{
	public delegate void ButtonDelegate();

	public HDLabel TitleLabel;
	public HDLabel CommentLabel;
	public GameObject NoButtonObject;

	ButtonDelegate mYesDelegate;
	ButtonDelegate mNoDelegate;
	bool mAutoClose;

	/// oneButton 이면 예 버튼만 보인다. autoClose 면 버튼을 누른 뒤 팝업을 닫는다.
	public void Setting(string title, string comment, bool oneButton, ButtonDelegate yesDelegate, ButtonDelegate noDelegate, bool autoClose)
	{
		TitleLabel.ForceText(title);
		CommentLabel.ForceText(comment);
		NoButtonObject.SetActive(!oneButton);
		mYesDelegate = yesDelegate;
		mNoDelegate = noDelegate;
		mAutoClose = autoClose;
	}

	public void ClickYesButton()
	{
		if (mAutoClose)
			ClosePopup();
		if (mYesDelegate != null)
			mYesDelegate();
	}

	public void ClickNoButton()
	{
		if (mAutoClose)
			ClosePopup();
		if (mNoDelegate != null)
			mNoDelegate();
	}
}
