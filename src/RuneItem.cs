/// <summary>
/// 룬 하나: 모양과 강화 단계.
/// </summary>
public class RuneItem
{
	public HDDefine.RuneType eRuneType;
	public SecValueInt32 nRuneReinforce;
}
