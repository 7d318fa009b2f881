/*
 * Numbers the package products. Each name's value is its package number, so the order of the names
 * matters.
 */
namespace Purchasing
{
	public class PackageAction
	{
		/// <summary>
		/// 패키지 번호 (StoreManager.PackageLoad의 번호와 같다). 20 보다 큰 번호는 영웅 패키지 (20 + 직업 번호).
		/// </summary>
		public enum PACKAGE_PRODUCT
		{
			/// <summary>
			/// Values run implicitly from 0, so RuneFusion is 12 and Reset_Ticket_5000 is 16.
			/// Inserting or reordering a name renumbers every later product.
			/// </summary>
			EncounterBonus = 0,                     //챌린지1
			RareEncounterBonus,                     //챌린지2
			EquipmentBonus,                         //챌린지3
			EquipmentChanceUP,                      //버프1
			EquipmentChance_1800,                   //버프2
			PriceDownFor100G,                       //장비1
			PriceDownFor500G,                       //장비2
			EquipmentInitialCost,                   //장비3
			HeroLevelUp10,                          //성장1
			HeroLevelUp_AddCost,                    //성장2
			NoEquipmentDownWhenReinforceFail_0G,    //수리1
			NoEquipmentDownWhenReinforceFail_300G,  //수리2
			RuneFusion,                             //룬1
			RuneCombination,                        //룬2
			RuneFusionImprovement,                  //해머1
			RuneFusionImprovementWow,               //해머2
			Reset_Ticket_5000,                      //티켓
			New_Account,                            //초보자
			Day_1,
			Day_2,
			/// <summary>
			/// Day_3 is 20, the highest plain number. A new entry after it would take 21, the range
			/// the summary gives to hero packages.
			/// </summary>
			Day_3,
		}
	}
}
