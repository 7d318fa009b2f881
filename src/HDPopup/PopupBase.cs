/*
 * Base class for popups. It routes the Unity lifecycle callbacks to overridable methods, replays
 * the appear tweens each time the object is enabled, and leaves PopupManager before destroying
 * itself on close. Subclasses assign the protected tween fields, and any field left null is
 * skipped.
 */
using UnityEngine;

namespace HDPopup
{
	/// 모든 팝업의 기반. 엔진 생명주기를 팝업용 가상 함수로 넘기고, 등장 애니메이션과 닫기를 맡는다.
	public class PopupBase : MonoBehaviour
	{
		public UISprite MainBackgroundSprite;
		public UISprite BackgroundSprite;

		protected GameObject m_MeObject;
		protected GameObject BackgroundObject;
		protected TweenPosition m_TweenPosition;
		protected TweenRotation m_TweenRotation;
		protected TweenScale m_TweenScale;
		protected TweenAlpha m_TweenAlpha;
		protected TweenAlpha m_BackTweenAlpha;
		protected UIPanel m_Panel;
		protected HDDefine.PopupAnimationType m_AppearAnimationType;

		/// PopupManager 가 생성 시 지정
		public HDDefine.PopupType mPopupType;

		void Awake() { InitializePopup(); }
		void Start() { StartPopup(); }
		/// <summary>
		/// The appear tweens start before EnablePopup runs, so a subclass's enable code finds the
		/// animation already started.
		/// </summary>
		void OnEnable()
		{
			PlayAppearAnimation();
			EnablePopup();
		}
		void OnDisable() { DisablePopup(); }
		void Update() { UpdatePopup(); }
		void LateUpdate() { LateUpdatePopup(); }

		protected virtual void InitializePopup() {}
		protected virtual void StartPopup() {}
		protected virtual void EnablePopup() {}
		protected virtual void DisablePopup() {}
		protected virtual void UpdatePopup() {}
		protected virtual void LateUpdatePopup() {}

		public void SetAppearAnimationType(HDDefine.PopupAnimationType type)
		{
			m_AppearAnimationType = type;
		}

		// 등장: 배경 페이드와 지정된 애니메이션(Scale2 는 스케일 트윈)을 처음부터 재생
		void PlayAppearAnimation()
		{
			// Each tween is reset before it plays, so a popup shown again starts from the first
			// frame rather than where its last run stopped.
			if (m_BackTweenAlpha != null) { m_BackTweenAlpha.ResetToBeginning(); m_BackTweenAlpha.PlayForward(); }
			if (m_TweenAlpha != null) { m_TweenAlpha.ResetToBeginning(); m_TweenAlpha.PlayForward(); }
			if (m_AppearAnimationType == HDDefine.PopupAnimationType.Scale2 && m_TweenScale != null)
			{
				m_TweenScale.ResetToBeginning();
				m_TweenScale.PlayForward();
			}
		}

		/// 매니저 목록에서 빼고 오브젝트를 없앤다.
		public virtual void ClosePopup()
		{
			// The popup is removed from the manager first. SetActive(false) then runs OnDisable,
			// and so DisablePopup, before Destroy takes effect at the end of the frame.
			if (PopupManager.instance != null)
				PopupManager.instance.RemovePopup(this);
			gameObject.SetActive(false);
			Destroy(gameObject);
		}
	}
}
