using UnityEngine;
using HDSound;
using HDSocial;

/// <summary>
/// 씬의 시작점. Awake 에서 데이터 매니저를 잡아 초기화하고, Start 에서 사운드와 로그인을 시작한다.
/// 여러 화면이 함께 쓰는 메인 UI 오브젝트를 들고 있다.
/// </summary>
public class GameMain : MonoBehaviour
{
	public static GameMain instance;

	public DataManager DataController;

	// 마을 퀵메뉴 알림 아이콘 (TotalBuildingType 순)
	public UISprite[] TownQuickMenuNotiObjects;
	// 메인 탭 알림 아이콘 (뽑기권이 남아 있을 때)
	public GameObject MainTabNotiObject;

	public GameObject DailyGetButtonObject;
	public GameObject DailyGetHammerObject;
	public GameObject TodayRewardButtonObject;
	public HDLabel WorldTicketLabel;
	public HDLabel GoldLabel;		// 골드 표시
	public HDLabel MagicStoneLabel;	// 마석 표시

	public UIWidget MenuWidget;
	public UIWidget MenuArrowWidget;
	public GameObject GuideUIObject;
	public GameObject AssistUIObject;
	public GameObject SpecialDungeonBottomBlock;
	// 월드맵 화면
	public GameObject WorldMapObject;

	// 던전에서 월드맵으로 돌아왔는지 (월드 / 드래곤 레이드)
	public bool ComebackWorldMap;
	public bool ComebackDragonRaid;

	void Awake()
	{
		instance = this;
		DataController = FindObjectOfType<DataManager>();
		DataController.GM = this;
		DataController.DataInitialize();
		DataController.DungeonObjectInitialize();
	}

	// 광고(AdsManager)와 결제(Purchaser)는 각자의 Start 에서 시작한다
	void Start()
	{
		// 음악 설정은 Initialize 가 불러오고 PlayBGM 이 따른다
		SoundManager.instance.Initialize();
		SoundManager.instance.PlayBGM(eSound.VillageBGM);
		SocialManager.instance.Initialize();
		SocialManager.instance.Login();
		MainTabNotiCheck();
		DataController.RefreshGoldUI();
		DataController.RefreshMagicStoneUI();
	}

	// 뽑기권(일반, 레어, 등급 확정권)이 하나라도 남아 있으면 메인 탭 알림을 켠다
	public void MainTabNotiCheck()
	{
		bool noti = DataController.sGambleNormal.Value > 0 || DataController.sGambleBest.Value > 0;
		for (int i = 0; i < DataController.sGambleDefines.Length; i++)
		{
			if (DataController.sGambleDefines[i].Value > 0)
			{
				noti = true;
			}
		}
		MainTabNotiObject.SetActive(noti);
	}

	// 로딩 벽을 띄우고 월드맵 화면으로 바꾼다
	public void JoinWorldMap()
	{
		HDSceneManager.instance.loadingWallSetting(0);
		HDSceneManager.instance.ChangeView(ShowWorldMap, null);
	}

	void ShowWorldMap()
	{
		WorldMapObject.SetActive(true);
	}
}
