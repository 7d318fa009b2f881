using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using HDDefine;

namespace HDPopup
{
	/// 씬의 팝업 관리자. 팝업을 종류별로 만들고 닫힐 때까지 보관하며, 토스트 메시지를 띄운다.
	public class PopupManager : MonoBehaviour
	{
		public static PopupManager instance;

		public const float ToastTime = 2.0f;
		public const float LongToastTime = 3.5f;

		// 종류별로 열린 팝업 (Overlap 이면 같은 종류가 위로 쌓인다)
		Dictionary<PopupType, List<PopupBase>> mPopups = new Dictionary<PopupType, List<PopupBase>>();

		/// 지금 화면에 떠 있는 토스트 문구 (오래된 순)
		public List<string> vToastList = new List<string>();
		List<float> vToastTimeList = new List<float>();

		void Awake()
		{
			instance = this;
		}

		void Update()
		{
			for (int i = vToastTimeList.Count - 1; i >= 0; i--)
			{
				vToastTimeList[i] -= Time.deltaTime;
				if (vToastTimeList[i] <= 0.0f)
				{
					vToastTimeList.RemoveAt(i);
					vToastList.RemoveAt(i);
				}
			}
		}

		/// 같은 종류가 이미 열려 있으면 그 팝업을 돌려준다.
		public T CreatePopup<T>(PopupType type) where T : PopupBase
		{
			T open = GetPopup<T>(type);
			if (open != null)
				return open;
			return Open<T>(type);
		}

		/// Overlap: 열려 있는 같은 종류 위에 새로 하나 더 띄운다.
		public T CreatePopup<T>(PopupType type, PopupAddType addType) where T : PopupBase
		{
			if (addType == PopupAddType.Overlap)
				return Open<T>(type);
			return CreatePopup<T>(type);
		}

		// 프리팹 대신: 비활성 오브젝트에 컴포넌트를 붙이고 직렬화 필드를 빈 오브젝트로 채운 뒤 켠다.
		T Open<T>(PopupType type) where T : PopupBase
		{
			GameObject go = new GameObject(type.ToString());
			go.SetActive(false);
			go.transform.parent = transform;
			new GameObject("BackgroundPanel").transform.parent = go.transform;

			T popup = go.AddComponent<T>();
			FillPrefabFields(popup, 2);
			popup.mPopupType = type;

			if (!mPopups.ContainsKey(type))
				mPopups[type] = new List<PopupBase>();
			mPopups[type].Add(popup);

			go.SetActive(true);
			return popup;
		}

		// 팝업 안의 게임 컴포넌트(셀 등)도 프리팹처럼 채운다 (depth 단계까지)
		public static void FillPrefabFields(Component c, int depth)
		{
			Engine.FillSerializedFields(c, 5);
			if (depth <= 0)
				return;
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (f.FieldType.Assembly != typeof(PopupManager).Assembly)
					continue;
				object v = f.GetValue(c);
				if (v is MonoBehaviour mb)
					FillPrefabFields(mb, depth - 1);
				else if (v is MonoBehaviour[] arr)
					foreach (MonoBehaviour e in arr)
						FillPrefabFields(e, depth - 1);
			}
		}

		/// 열려 있는 그 종류의 맨 위 팝업, 없으면 null
		public T GetPopup<T>(PopupType type) where T : PopupBase
		{
			List<PopupBase> list;
			if (!mPopups.TryGetValue(type, out list) || list.Count == 0)
				return null;
			return list[list.Count - 1] as T;
		}

		public void RemovePopup(PopupBase popup)
		{
			List<PopupBase> list;
			if (mPopups.TryGetValue(popup.mPopupType, out list))
				list.Remove(popup);
		}

		public void CloseAllPopup()
		{
			List<PopupBase> all = new List<PopupBase>();
			foreach (List<PopupBase> list in mPopups.Values)
				all.AddRange(list);
			foreach (PopupBase popup in all)
				popup.ClosePopup();
		}

		/// 잠시 떠 있다 사라지는 알림. longTime 이면 더 오래 보인다.
		public void CreateToast(string text, bool longTime)
		{
			Debug.Log("[Toast] " + text);
			vToastList.Add(text);
			vToastTimeList.Add(longTime ? LongToastTime : ToastTime);
		}

		/// 확인 버튼 하나짜리 문구 팝업. closeOthers 면 열린 팝업을 먼저 닫는다.
		public TextPopup CreateTextPopup(string text, bool closeOthers, PopupAddType addType)
		{
			if (closeOthers)
				CloseAllPopup();
			TextPopup popup = CreatePopup<TextPopup>(PopupType.TextPopup, addType);
			popup.Setting(text);
			return popup;
		}
	}

	/// 문구와 확인 버튼만 있는 팝업
	public class TextPopup : PopupBase
	{
		public HDLabel TextLabel;

		public void Setting(string text)
		{
			Debug.Log("[TextPopup] " + text);
			TextLabel.ForceText(text);
		}

		public void ClickOkay()
		{
			ClosePopup();
		}
	}
}
