using HDPopup;

/// <summary>
/// 랭커 파티의 무기 하나를 보여주는 팝업: 이름, 무기 칸, 레벨과 공격 능력치.
/// </summary>
public class RankingItemInfoPopup : PopupBase
{
	public HDLabel NameLabel;
	public HDLabel StatLabel;
	public RankingWeaponObject WeaponObject;

	public void Setting(UniversalObject uo)
	{
		WeaponData weaponData = DataManager.instance.mWeaponData;
		NameLabel.ForceText(weaponData.GetExistWeapon(uo.ItemInfoIndex) ? weaponData.GetWeaponInfo(uo.ItemInfoIndex).mName : "");
		WeaponObject.ObjectInit(uo.ItemInfoIndex, uo);
		// 레벨, 공격력 범위, 공격 속도, 치명타 확률/피해
		StatLabel.ForceText(string.Format("Lv.{0}\n{1:#,##0} ~ {2:#,##0}\n{3:0.00}\n{4:0.0}%\n{5:#,##0}%",
			uo.stat.sLevel.Value, uo.stat.sMinAtt.Value, uo.stat.sMaxAtt.Value,
			uo.stat.sAttSpeed.Value, uo.stat.sCriticalPercent.Value, uo.stat.sCriticalDamage.Value));
	}
}
