/*
 * Shows one inventory weapon slot. InventorySetting fetches the item from DataManager and fills
 * the sprites and labels, or clears the slot through Empty when that index holds nothing.
 */
using UnityEngine;

/// <summary>
/// 인벤토리 무기 한 칸의 그림: 무기 그림, 등급 별, 속성, 강화, 레벨. mInventoryIndex -1 은 빈 칸.
/// </summary>
public class InventoryObject : MonoBehaviour
{
	public UISprite UniversalSprite;
	public UISprite StarSprite;
	public UISprite AttributeSprite;
	public HDLabel LevelLabel;
	public HDLabel ReinforcementLabel;
	public GameObject LockObject;

	public int mInventoryIndex = -1;
	UniversalObject mUO;

	/// 인벤토리 번호의 무기로 칸을 채운다. 없는 번호면 빈 칸.
	public void InventorySetting(int inventoryIndex)
	{
		// An index with no item resets the slot, including mInventoryIndex, instead of leaving the
		// previous weapon on screen.
		mUO = DataManager.instance.GetInventoryItem(inventoryIndex);
		if (mUO == null)
		{
			Empty();
			return;
		}
		mInventoryIndex = inventoryIndex;
		UniversalSprite.gameObject.SetActive(true);
		UniversalSprite.spriteName = mUO.SpriteName;
		StarSprite.gameObject.SetActive(true);
		// Legend weapons use the legend star set. For example, a non-legend weapon of grade 3
		// gives "star3".
		StarSprite.spriteName = (mUO.stat.mLegendFlag ? "ui_legend_star" : "star") + mUO.stat.sGrade.Value;
		AttributeSprite.gameObject.SetActive(true);
		AttributeSprite.spriteName = RankingInfoCell.GetAttributeName(mUO.stat.mAttributeType);
		LevelLabel.gameObject.SetActive(true);
		// Level 30 and above shows Max, while level 29 shows "Lv.29".
		LevelLabel.text = mUO.stat.sLevel.Value >= 30 ? "Max" : "Lv." + mUO.stat.sLevel.Value;
		// The label is hidden at +0, but its text is still written.
		ReinforcementLabel.gameObject.SetActive(mUO.stat.sReinforcement.Value > 0);
		ReinforcementLabel.text = "+" + mUO.stat.sReinforcement.Value;
	}

	public void Empty()
	{
		mInventoryIndex = -1;
		mUO = null;
		UniversalSprite.gameObject.SetActive(false);
		StarSprite.gameObject.SetActive(false);
		AttributeSprite.gameObject.SetActive(false);
		LevelLabel.gameObject.SetActive(false);
		ReinforcementLabel.gameObject.SetActive(false);
	}
}
