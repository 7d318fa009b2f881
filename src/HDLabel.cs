using HDTextLanguage;

/// <summary>
/// 게임용 라벨: UILabel 위에 텍스트 키(TextManager) 서식과 강제 텍스트를 더한다.
/// </summary>
public class HDLabel : UILabel
{
	// 서식 문자열의 TextManager 키 (비어 있으면 인자를 그대로 이어 쓴다)
	public string TextKey;

	// 키를 거치지 않고 주어진 문자열을 그대로 표시
	public void ForceText(string value)
	{
		text = value;
	}

	// 키의 서식({0}, {1}...)에 인자를 채워 표시
	public void SetText(params string[] args)
	{
		string format = string.IsNullOrEmpty(TextKey) ? null : TextManager.instance.GetText(TextKey);
		text = string.IsNullOrEmpty(format) ? string.Join(" ", args) : string.Format(format, args);
	}
}
