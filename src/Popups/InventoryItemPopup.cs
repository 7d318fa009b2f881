/*
 * Popup that shows one weapon-table entry by index, filling the name, sprite, grade stars and
 * attribute icon from DataManager's weapon data.
 */
using HDPopup;

/// <summary>
/// 무기 표의 무기 하나를 보여주는 팝업: 이름, 그림, 등급 별, 속성.
/// </summary>
public class InventoryItemPopup : PopupBase
{
	public HDLabel NameLabel;
	public UISprite WeaponSprite;
	public UISprite StarSprite;
	public UISprite AttributeSprite;

	public int mIndex;

	public void Setting(int index)
	{
		mIndex = index;
		HDStruct.WeaponInfo wi = DataManager.instance.mWeaponData.GetWeaponInfo(index);
		NameLabel.ForceText(wi.mName);
		WeaponSprite.spriteName = wi.mSpriteName;
		// mGrade is shifted up by one, so grade value 0 gives "star1". InventoryObject instead
		// appends the stored grade unchanged.
		StarSprite.spriteName = (wi.mLegendFlag ? "ui_legend_star" : "star") + ((int)wi.mGrade + 1);
		AttributeSprite.spriteName = "ui_main_" + AttributeSpriteNumber(wi.mAttributeType);
	}

	/// <summary>
	/// Maps an attribute to the number in its "ui_main_" sprite name; for example, Water gives
	/// "ui_main_27". Any type not listed gets 25.
	/// </summary>
	static int AttributeSpriteNumber(HDDefine.AttributeType type)
	{
		switch (type)
		{
		case HDDefine.AttributeType.Water: return 27;
		case HDDefine.AttributeType.Thunder: return 28;
		case HDDefine.AttributeType.Earth: return 26;
		case HDDefine.AttributeType.Light: return 36;
		case HDDefine.AttributeType.Dark: return 29;
		case HDDefine.AttributeType.Neutral: return 47;
		default: return 25;
		}
	}
}
