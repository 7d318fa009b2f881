/*
 * Draws one weapon slot (icon, grade stars, attribute, reinforcement, level and frame) from the
 * weapon info that mWeaponData holds for an index, plus the stats of a UniversalObject. ObjectInit
 * and Refresh choose the index. If mWeaponData has no weapon there, Empty hides the parts and sets
 * mObjectIndex to -1, which also disables ClickItem; otherwise Setting fills every part. The star
 * and reinforcement texts share one StringBuilder.
 */
using UnityEngine;
using System.Text;

public class RankingWeaponObject : MonoBehaviour {

	public GameObject StarParent;
	public UISprite StarSprite;
	public HDLabel LevelLabel;
	public UISprite AttributeSprite;
	public UISlider DurabilitySlider;
	public HDLabel DurabilityLabel;
	public UISprite UniversalSprite;
	public GameObject UseSprite;
	public UISprite UniversalBackground;
	public UIButton mUBackgroundButton;
	public HDLabel ReinforcementLabel;
	public GameObject[] SelectButtons;
	public GameObject LockObject;
	public UIWidget UniversalRectBasic;
	public GameObject SelectRectSprite;
	public UILabel NumberLabel;

	/// <summary>
	/// The stats source for the level, reinforcement and transcend checks. Only ObjectInit sets it,
	/// so Refresh reuses the last one passed.
	/// </summary>
	UniversalObject mUO;
	
	/// <summary>
	/// Serves as the lookup key into mWeaponData; -1 marks an empty slot.
	/// </summary>
	public int mObjectIndex;

	StringBuilder stringBuilder;

	HDStruct.WeaponInfo mWeaponInfo;
	public GameObject mNoneSprite;
	
	void Awake() {
		if(stringBuilder == null) {
			stringBuilder = new StringBuilder();
		}
	}
	
	/// <summary>
	/// The index both selects the weapon in mWeaponData and becomes the slot's key for later
	/// Refresh and ClickItem calls.
	/// </summary>
	public void ObjectInit(int Index, UniversalObject uo) {
		mObjectIndex = Index;
		mUO = uo;
		if(DataManager.instance.mWeaponData.GetExistWeapon(Index) == true) {
			mWeaponInfo = DataManager.instance.mWeaponData.GetWeaponInfo(Index);
			Setting();
		} else {
			Empty();
		}
	}

	public void None() {
		Empty();
		if(mNoneSprite != null) {
			mNoneSprite.SetActive(true);
		}
	}

	/// <summary>
	/// The default of -1 reloads the current index; any other value replaces mObjectIndex before
	/// the lookup.
	/// </summary>
	public void Refresh(int index = -1) {
		if(index == -1) {
			if(DataManager.instance.mWeaponData.GetExistWeapon(mObjectIndex) == true) {
				mWeaponInfo = DataManager.instance.mWeaponData.GetWeaponInfo(mObjectIndex);
				Setting();
			} else {
				Empty();
			}
		} else {
			mObjectIndex = index;
			if(DataManager.instance.mWeaponData.GetExistWeapon(mObjectIndex) == true) {
				mWeaponInfo = DataManager.instance.mWeaponData.GetWeaponInfo(mObjectIndex);
				Setting();
			} else {
				Empty();
			}
		}
	}

	void starSetting(int Index) {
		if(stringBuilder == null) {
			stringBuilder = new StringBuilder();
		}
		stringBuilder.Remove(0, stringBuilder.Length);
		stringBuilder.Append("star");
		stringBuilder.Append(Index);
		
		StarSprite.spriteName = stringBuilder.ToString();
	}
	
	/// <summary>
	/// The name depends on the stored object's level. Grade index 4 at level 31 gives
	/// "ui_transcend4"; at level 30 or below it stays "ui_legend_star4".
	/// </summary>
	void legendStarSetting(int Index) {
		if(stringBuilder == null) {
			stringBuilder = new StringBuilder();
		}
		stringBuilder.Remove(0, stringBuilder.Length);
		stringBuilder.Append("ui_legend_star");
		stringBuilder.Append(Index);
		
		StarSprite.spriteName = stringBuilder.ToString();
		if(mUO.stat.sLevel.Value > 30) {
			stringBuilder.Remove(0, stringBuilder.Length);
			stringBuilder.Append("ui_transcend");
			stringBuilder.Append(Index);
			
			StarSprite.spriteName = stringBuilder.ToString();
		} else {
			stringBuilder.Remove(0, stringBuilder.Length);
			stringBuilder.Append("ui_legend_star");
			stringBuilder.Append(Index);
			
			StarSprite.spriteName = stringBuilder.ToString();
		}
	}
	
	/// <summary>
	/// The star setters run before the reinforcement text, and they create the builder if Awake has
	/// not.
	/// </summary>
	void Setting() {
		UniversalSprite.gameObject.SetActive(true);
		UniversalSprite.spriteName = mWeaponInfo.mSpriteName;
		Util.PerfectRectSetting(StarSprite, UniversalSprite, 0.05f);
		StarParent.SetActive(true);
		if(mWeaponInfo.mLegendFlag) {
			legendStarSetting((int)(mWeaponInfo.mGrade + 1));
		} else {
			starSetting((int)(mWeaponInfo.mGrade + 1));
		}
		// Only the slot with index 0 clears its lock object here.
		if(mObjectIndex == 0 && LockObject != null) {
			LockObject.SetActive(false);
		}
		mNoneSprite.SetActive(false);

		AttributeSprite.gameObject.SetActive(true);
		// The same mapping as RankingInfoCell.GetAttributeName; an attribute not listed leaves the
		// previous sprite name in place.
		switch(mWeaponInfo.mAttributeType) {
		case HDDefine.AttributeType.Fire: AttributeSprite.spriteName = "ui_main_25"; break;
		case HDDefine.AttributeType.Water: AttributeSprite.spriteName = "ui_main_27"; break;
		case HDDefine.AttributeType.Thunder: AttributeSprite.spriteName = "ui_main_28"; break;
		case HDDefine.AttributeType.Earth: AttributeSprite.spriteName = "ui_main_26"; break;
		case HDDefine.AttributeType.Light: AttributeSprite.spriteName = "ui_main_36"; break;
		case HDDefine.AttributeType.Dark: AttributeSprite.spriteName = "ui_main_29"; break;
		case HDDefine.AttributeType.Neutral: AttributeSprite.spriteName = "ui_main_47"; break;
		}

		// A reinforcement of 0 hides the label. A value equal to the grade's entry in
		// Common.MaxReinforceValue is wrapped in NGUI colour markup, giving "[FF5555]+10[-]" for a
		// capped +10, while an uncapped value reads plainly, such as "+7".
		if(mUO.stat.sReinforcement.Value == 0) {
			ReinforcementLabel.gameObject.SetActive(false);
		} else {
			ReinforcementLabel.gameObject.SetActive(true);
			if(mUO.stat.sReinforcement.Value == Common.MaxReinforceValue[(int)mWeaponInfo.mGrade]) {
				stringBuilder.Remove(0, stringBuilder.Length);
				stringBuilder.Append("[FF5555]+");
				stringBuilder.Append(mUO.stat.sReinforcement.Value);
				stringBuilder.Append("[-]");
				ReinforcementLabel.text = stringBuilder.ToString();
			} else {
				stringBuilder.Remove(0, stringBuilder.Length);
				stringBuilder.Append("+");
				stringBuilder.Append(mUO.stat.sReinforcement.Value);
				ReinforcementLabel.text = stringBuilder.ToString();
			}
		}
		EquipSpriteSetting();
		
		// At level 30 or more the label reads "Max"; a legend weapon above 30 reads the excess, so
		// level 33 shows "Max+3" with the transcend frame; below 30 it reads the level, e.g. "Lv.5".
		if(LevelLabel != null) {
			LevelLabel.gameObject.SetActive(true);
		}
		if(mUO.stat.sLevel.Value >= 30) {
			if(mWeaponInfo.mLegendFlag) {
				if(mUO.stat.sLevel.Value > 30) {
					if(LevelLabel != null) {
						LevelLabel.text = string.Format("Max+{0}", mUO.stat.sLevel.Value - 30);
					}
					if(UniversalBackground != null) {
						UniversalBackground.spriteName = "ui_transcend1";
					}
					if(mUBackgroundButton != null) 
					{
						mUBackgroundButton.normalSprite = "ui_transcend1";
					}
				} else {
					if(LevelLabel != null) {
						LevelLabel.text = "Max";
					}
					if(UniversalBackground != null) {
						UniversalBackground.spriteName = "ItemBackground";
					}
					if(mUBackgroundButton != null) 
					{
						mUBackgroundButton.normalSprite = "ItemBackground";
					}
				}
				
			} else {
				if(LevelLabel != null) {
					LevelLabel.text = "Max";
				}
				if(UniversalBackground != null) {
					UniversalBackground.spriteName = "ItemBackground";
				}
				if(mUBackgroundButton != null) 
				{
					mUBackgroundButton.normalSprite = "ItemBackground";
				}
			}
		} else {
			if(LevelLabel != null) {
				LevelLabel.text = string.Format("Lv.{0}", mUO.stat.sLevel.Value);
			}
			if(UniversalBackground != null) {
				UniversalBackground.spriteName = "ItemBackground";
			}
			if(mUBackgroundButton != null) 
			{
				mUBackgroundButton.normalSprite = "ItemBackground";
			}
		}
	}

	/// <summary>
	/// Only hides parts and clears the index; sprite names, the reinforcement label and the none
	/// sprite are left as they were.
	/// </summary>
	public void Empty() {
		UniversalSprite.gameObject.SetActive(false);
		DurabilitySlider.gameObject.SetActive(false);
		if(LevelLabel != null) {
			LevelLabel.gameObject.SetActive(false);
		}
		if(UseSprite != null) {
			UseSprite.SetActive(false);
		}
		AttributeSprite.gameObject.SetActive(false);
		StarParent.SetActive(false);
		mObjectIndex = -1;
	}

	/// <summary>
	/// Resets the icon to its native size first so the ratio is taken from real pixels. The ratio
	/// is the basic rect's width over the icon's width, minus 0.1: a width of 100 over a native 80
	/// gives 1.15, so 80x60 becomes 92x69. Nothing changes when UniversalRectBasic is unset.
	/// </summary>
	void EquipSpriteSetting() {
		if(UniversalRectBasic != null) {
			UniversalSprite.MakePixelPerfect();
			float ExactRatio = (float)UniversalRectBasic.width / (float)UniversalSprite.width - 0.1f;
			UniversalSprite.width = (int)(UniversalSprite.width * ExactRatio);
			UniversalSprite.height = (int)(UniversalSprite.height * ExactRatio);
		}
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// An empty slot (-1) opens nothing; otherwise the inventory popup receives the current index.
	/// </summary>
	public void ClickItem() {
		if(mObjectIndex != -1) {
			InventoryItemPopup popup = HDPopup.PopupManager.instance.CreatePopup<InventoryItemPopup>(HDDefine.PopupType.InventoryItemPopup);
			popup.Setting(mObjectIndex);
		}
	}
}
