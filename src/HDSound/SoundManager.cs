/*
 * Loads music and sound effects through the ANAMusic player, keyed by eSound and grouped under
 * SoundType.BGM or SoundType.SOUND, and plays them subject to on/off flags stored in PlayerPrefs
 * and mirrored in DataManager. Initialize must run before any play, stop or volume call, because
 * those index mHDSoundList directly. An effect can be loaded several times so overlapping plays
 * rotate through separate player indices, while each BGM has one looping index. PlayBGM records
 * the playing track in m_eNowBGM, so a repeat request is ignored and switching tracks pauses the
 * old one first.
 */
using ANMusic;
using HDSocial;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HDSound
{
    public class SoundManager : MonoBehaviour
    {
        static SoundManager _instance = null;                                                                               //싱글톤 패턴

        // [sound, [buffer, listidx]]
        Dictionary<SoundType, Dictionary<eSound, HDStruct.AndroidSoundObject>> mHDSoundList;                        // Unity Audio Mixer   효과음 Dictionary

        bool InitFlag = false;                                                                     // 사운드 매니저 초기화 여부
        eSound m_eNowBGM;                                                                             // 지금 플레이 중인 BGM
        int GunPlayIndex = 0;                                                                       // 사운드 플레이를 번갈아 가면서 할 인덱스

        /// <summary>
        /// Finds an existing component in the scene or else creates a persistent GameObject for it,
        /// the same way as SocialManager.instance.
        /// </summary>
        public static SoundManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = GameObject.FindObjectOfType<SoundManager>();
                    if(_instance == null)
                    {
                        GameObject setManager = new GameObject("SoundManager");
                        GameObject.DontDestroyOnLoad(setManager);
                        _instance = setManager.AddComponent<SoundManager>();
                    }                
                }
                return _instance;
            }
        }

        #region 사운드 Init 함수

        /// <summary>
        /// InitFlag makes a second call a no-op, which also avoids the ArgumentException that
        /// Dictionary.Add would throw when the same eSound is registered again.
        /// </summary>
        public void Initialize()
        {
            if ( InitFlag == false )                                                                //! 한번만 수행
            {
                m_eNowBGM = eSound.None;
                mHDSoundList = new Dictionary<SoundType, Dictionary<eSound, HDStruct.AndroidSoundObject>>();

                #region BGM 피아노모음
                // Each AddBGM call loads one file, stores its index and sets it to loop.
                AddBGM(eSound.TitleBGM, "title.mp3");                     //타이틀
                AddBGM(eSound.DungeonBGM, "dungeon.mp3");                 //스테이지 BGM
                AddBGM(eSound.DungeonBGM2, "dungeon2.ogg");               //스테이지 BGM 2번
                AddBGM(eSound.SpecialDungeonBGM, "special_dungeon.mp3");  //특별 던전 BGM
                AddBGM(eSound.VillageBGM, "village.mp3");                 //마을 BGM
                #endregion

                #region 효과음 Ogg
                AddSound(eSound.Door, "door.mp3");                          //영웅맞이방

                //무기 히트 Hit3
                AddSound(eSound.Hit1, "hit1.mp3", 2);                       //기본 캐릭터
                AddSound(eSound.Hit2, "hit2.mp3", 2);                       //클레이모어
                AddSound(eSound.Hit3, "hit3.mp3", 2);                       //히어로발톱
                AddSound(eSound.Hit4, "hit4.mp3", 2);                       //클로
                AddSound(eSound.Hit5, "hit5.mp3", 2);                       //플라즈마 소드
                AddSound(eSound.Hit6, "hit6.mp3", 2);                       //브로큰스타
                AddSound(eSound.Hit7, "hit7.mp3", 2);                       //타임 파더

                //기타
                AddSound(eSound.ButtonClick, "buttonclick.ogg", 2);                  //버튼클릭 효과음
                AddSound(eSound.AchievementGet, "achievement_get.ogg", 2);             //업적 달성 시
                // ItemGet and SkillUsePossible load five copies, so up to five can sound at once
                // before SoundPlay wraps back to a copy that may still be playing; a count of 2
                // allows two overlapping plays.
                AddSound(eSound.ItemGet, "item_get.ogg", 5);                         //아이템 획득시
                AddSound(eSound.ReinforceMaterial, "reinforce1.ogg", 2);                  //강화주머니 피하기
                AddSound(eSound.SkillUse, "skilluse.mp3", 2);                       //스킬 사용 시
                AddSound(eSound.DoubleAttack, "doubleattack.ogg", 2);                  //2연타 히트시 추가타격    
                AddSound(eSound.TripleAttack, "tripleattack.ogg", 2);                  //3연타 히트시 추가타격   
                AddSound(eSound.BackButtonClick, "backbutton.ogg", 2);                 //Back 버튼 클릭 시
                AddSound(eSound.AbilityReset, "ability_reset.mp3");
                AddSound(eSound.BossStart, "boss_start.mp3");
                AddSound(eSound.ConstructureComplete, "constructure_complete.mp3");
                AddSound(eSound.Disassamble, "disassamble.mp3");
                AddSound(eSound.HeroHouseLevelUp, "herohouse_levelup.mp3");
                AddSound(eSound.JobReinforce, "job_reinforce.mp3");
                AddSound(eSound.LegendItemGet, "legend_item_get.mp3");
                AddSound(eSound.LevelupPopupLevelUp, "leveluppopup_levelup.mp3", 2);
                AddSound(eSound.ReinforceComplete, "reinforce_complete.mp3");
                AddSound(eSound.ReinforceFailed, "reinforce_failed.mp3");
                AddSound(eSound.ReinforceSuccess, "reinforce_success.mp3");
                AddSound(eSound.Repair, "repair.mp3", 2);
                AddSound(eSound.Sell, "sell.mp3", 2);
                AddSound(eSound.SkillUsePossible, "skill_use_possible.mp3", 5);
                AddSound(eSound.SlideButton, "slidebutton.mp3");
                AddSound(eSound.Mix, "mix.mp3");
                AddSound(eSound.Gamble, "gamble.mp3");
                #endregion

                // Set before the preferences are read, so a later call skips both the clip loading
                // and the preference defaults.
                InitFlag = true;

                #region 사운드 On/Off 설정 정보 불러오기
                //사운드 On/Off 설정
                if (PlayerPrefs.HasKey("BGM"))                                                          // BGM On / Off dataload
                {
                    // Stored as an int where 1 means on; any other stored value reads as off.
                    DataManager.instance.mBGMFlag = PlayerPrefs.GetInt("BGM") == 1;
                }
                else
                {
                    // On first launch the key is written as 1 and saved, so the next launch takes
                    // the HasKey branch and BGM defaults to on.
                    PlayerPrefs.DeleteKey("BGM");
                    PlayerPrefs.SetInt("BGM", 1);
                    PlayerPrefs.Save();

                    DataManager.instance.mBGMFlag = true;
                }

                if (PlayerPrefs.HasKey("Sound"))                                                          // Sound On / Off dataload
                {
                    DataManager.instance.mSoundFlag = PlayerPrefs.GetInt("Sound") == 1;
                }
                else
                {
                    // Same first-launch default as BGM: effects start switched on and the value is
                    // saved.
                    PlayerPrefs.DeleteKey("Sound");
                    PlayerPrefs.SetInt("Sound", 1);
                    PlayerPrefs.Save();

                    DataManager.instance.mSoundFlag = true;
                }
                #endregion
            }
        }

        /// <summary>
        /// Creates the BGM inner dictionary on the first call and adds to it afterwards; either way
        /// the single loaded index is set to loop, and PlayBGM and StopBGM only use
        /// vSoundIndexs[0].
        /// </summary>
        void AddBGM(eSound sound, string path, int soundCount = 1, float startTime = 0)                                     // BGMDictionary에 AudioClip 의 정보를 넣음
        {
            int nIndex = ANAMusic.load(path);

            HDStruct.AndroidSoundObject newObject = new HDStruct.AndroidSoundObject();
            newObject.vSoundIndexs.Add(nIndex);

            if (mHDSoundList.ContainsKey(SoundType.BGM))
            {
                mHDSoundList[SoundType.BGM].Add(sound, newObject);
                ANAMusic.setLooping(nIndex, true);
            }
            else
            {
                Dictionary<eSound, HDStruct.AndroidSoundObject> mBGMControl = new Dictionary<eSound, HDStruct.AndroidSoundObject>();
                mBGMControl.Add(sound, newObject);
                mHDSoundList.Add(SoundType.BGM, mBGMControl);

                ANAMusic.setLooping(nIndex, true);
            }
        }

        /// <summary>
        /// Loads the same file soundCount times, so a count of 2 gives two independent player
        /// indices for one sound; SoundPlay reads vSoundIndexs[nOrder], so each sound needs at
        /// least one loaded copy.
        /// </summary>
        void AddSound(eSound sound, string path, int soundCount = 1, float startTime = 0)                                       // SoundDictionary에 효과음 추가
        {
            HDStruct.AndroidSoundObject newObject = new HDStruct.AndroidSoundObject();

            for(int i = 0; i < soundCount; i++)
            {
                int nIndex = ANAMusic.load(path);

                newObject.vSoundIndexs.Add(nIndex);                
            }

            if (mHDSoundList.ContainsKey(SoundType.SOUND))
            {
                mHDSoundList[SoundType.SOUND].Add(sound, newObject);
            }
            else
            {
                Dictionary<eSound, HDStruct.AndroidSoundObject> mSoundControl = new Dictionary<eSound, HDStruct.AndroidSoundObject>();
                mSoundControl.Add(sound, newObject);
                mHDSoundList.Add(SoundType.SOUND, mSoundControl);
            }
        }
        #endregion

        #region 사운드 플레이 / 스탑 / 볼륨 함수
        /// <summary>
        /// Rotates through the loaded copies so a new play does not cut off one still sounding:
        /// with two copies and nOrder at 0, the call moves nOrder to 1 and plays the second copy,
        /// and the next call reaches 2, wraps to 0 and plays the first.
        /// </summary>
        public void SoundPlay(eSound sound, float volume = 1.0f)                                            //사운드 플레이 함수
        {                        
            if (DataManager.instance.mSoundFlag == false )
                return;

            // A sound that was never registered is silently ignored.
            if (mHDSoundList[SoundType.SOUND].ContainsKey(sound))
            {
                mHDSoundList[SoundType.SOUND][sound].nOrder++;

                if ( mHDSoundList[SoundType.SOUND][sound].nOrder >= mHDSoundList[SoundType.SOUND][sound].vSoundIndexs.Count )
                {
                    mHDSoundList[SoundType.SOUND][sound].nOrder = 0;
                }

                int nIndex = mHDSoundList[SoundType.SOUND][sound].vSoundIndexs[mHDSoundList[SoundType.SOUND][sound].nOrder];

                // Rewinding to 0 restarts the chosen copy from the beginning even if it is still
                // playing.
                ANAMusic.seekTo(nIndex, 0);
                ANAMusic.setVolume(nIndex, volume);
                ANAMusic.play(nIndex);
            }
        }

        /// <summary>
        /// Pauses only the copy at nOrder, which is the one played most recently; other copies of
        /// the same sound keep playing.
        /// </summary>
        void SoundStop(eSound sound)                                                                        //사운드 정지 함수
        {
            if (mHDSoundList[SoundType.SOUND].ContainsKey(sound))
            {
                int idx = mHDSoundList[SoundType.SOUND][sound].nOrder;
                ANAMusic.pause(mHDSoundList[SoundType.SOUND][sound].vSoundIndexs[idx]);
            }
        }

        /// <summary>
        /// Looks in the SOUND group first and falls back to BGM, then changes only the copy at that
        /// entry's nOrder.
        /// </summary>
        void SoundVolume( eSound sound, float volume )                                                      //사운드 볼륨 함수
        {
            if( mHDSoundList[SoundType.SOUND].ContainsKey(sound) || mHDSoundList[SoundType.BGM].ContainsKey(sound) )           //볼륨을 바꿀 사운드
            {
                SoundType type = mHDSoundList[SoundType.SOUND].ContainsKey(sound) ? SoundType.SOUND : SoundType.BGM;
                int idx = mHDSoundList[type][sound].nOrder;
                ANAMusic.setVolume(mHDSoundList[type][sound].vSoundIndexs[idx], volume, volume);
            }
        }
        #endregion

        #region BGM 함수
        /// <summary>
        /// The same-track check comes before the BGM flag check, so requesting the track already
        /// playing leaves it playing even if BGM has since been switched off.
        /// </summary>
        public void PlayBGM( eSound BGMIndex ,float volume = 0.5f )                                		         //BGM 플레이 함수
        {
            if (m_eNowBGM == BGMIndex)
                return;

            // With BGM off, whatever is playing is paused and m_eNowBGM is reset to None.
            if (DataManager.instance.mBGMFlag == false ) {
                StopBGM ();
                return;
            }

            if ( m_eNowBGM != eSound.None )                                                            //기존 BGM이 플레이 중이면 정지
            {
                StopBGM();
            }

            if (mHDSoundList[SoundType.BGM].ContainsKey(BGMIndex))                                                 //지정된 BGM 오브젝트가 있으면
            {
                // Sets the volume and rewinds to 0, so a track resumed after StopBGM starts from
                // the beginning instead of where it was paused.
                ANAMusic.setVolume(mHDSoundList[SoundType.BGM][BGMIndex].vSoundIndexs[0], volume );
                ANAMusic.seekTo(mHDSoundList[SoundType.BGM][BGMIndex].vSoundIndexs[0], 0);

                if (mHDSoundList[SoundType.BGM].ContainsKey(BGMIndex))
                {
                    ANAMusic.play(mHDSoundList[SoundType.BGM][BGMIndex].vSoundIndexs[0]);
                    // m_eNowBGM changes only when a track actually starts, so an unregistered BGM
                    // leaves it at None after the previous track was stopped.
                    m_eNowBGM = BGMIndex;
                }
            }
        }

        /// <summary>
        /// Pauses the current track's single index; when m_eNowBGM is None the lookup fails and
        /// only the reset runs, but the BGM group must already exist or the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        public void StopBGM()                                                                               // BGM 정지 함수
        {
            if (mHDSoundList[SoundType.BGM].ContainsKey(m_eNowBGM))
            {
                ANAMusic.pause(mHDSoundList[SoundType.BGM][m_eNowBGM].vSoundIndexs[0]);
            }

            m_eNowBGM = eSound.None;
        }
        #endregion
    }
}
