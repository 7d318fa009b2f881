/// <summary>
/// 게임용 버튼: UIButton 에 팝업의 "아니오"(닫기) 버튼 표시를 더한다.
/// </summary>
public class HDButton : UIButton
{
	// 팝업의 "아니오" 버튼이면 true
	public bool NoButtonFlag;
}
