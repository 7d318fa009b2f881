/*
 * Defines the sound categories, the identifiers of every music track and effect, and a holder for
 * the several playback indexes loaded for one sound.
 */
using System.Collections.Generic;

namespace HDSound
{
    public enum SoundType { BGM = 0, SOUND }

    public enum eSound
    {
        /// <summary>
        /// None is 0, so TitleBGM is 1 and each later name counts up by one. Inserting a name in
        /// the middle shifts every value after it.
        /// </summary>
        None = 0,
        // BGM
        TitleBGM, DungeonBGM, DungeonBGM2, SpecialDungeonBGM, VillageBGM,
        // 효과음
        Door, Hit1, Hit2, Hit3, Hit4, Hit5, Hit6, Hit7,
        ButtonClick, AchievementGet, ItemGet, ReinforceMaterial, SkillUse, DoubleAttack, TripleAttack, BackButtonClick,
        AbilityReset, BossStart, ConstructureComplete, Disassamble, HeroHouseLevelUp, JobReinforce, LegendItemGet,
        LevelupPopupLevelUp, ReinforceComplete, ReinforceFailed, ReinforceSuccess, Repair, Sell, SkillUsePossible,
        SlideButton, Mix, Gamble
    }
}

namespace HDStruct
{
    /// 한 사운드의 ANAMusic 인덱스 사본들과 다음에 재생할 차례(nOrder)
    public class AndroidSoundObject
    {
        public List<int> vSoundIndexs = new List<int>();
        public int nOrder = 0;
    }
}
