using System.Collections.Generic;
using UnityEngine;

namespace HDTextLanguage
{
	/// <summary>
	/// 글자 표 (Resources/Text: 키 탭 글). GetText 는 키의 글을 주고, 표에 없는 키는 키 그대로 준다.
	/// </summary>
	public class TextManager
	{
		private static TextManager _instance;
		public static TextManager instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new TextManager();
				}
				return _instance;
			}
		}

		private Dictionary<string, string> mTexts = new Dictionary<string, string>();

		private TextManager()
		{
			TextAsset asset = Resources.Load<TextAsset>("Text");
			if (asset == null)
			{
				Debug.LogError("TextManager: no text table");
				return;
			}
			string[] lines = asset.text.Replace("\r", "").Split('\n');
			// 0 번 줄은 열 이름
			for (int i = 1; i < lines.Length; i++)
			{
				int tab = lines[i].IndexOf('\t');
				if (tab <= 0)
					continue;
				// 글 안의 "\n" 은 줄바꿈
				mTexts[lines[i].Substring(0, tab)] = lines[i].Substring(tab + 1).Replace("\\n", "\n");
			}
		}

		public string GetText(string key)
		{
			if (string.IsNullOrEmpty(key))
				return "";
			string text;
			return mTexts.TryGetValue(key, out text) ? text : key;
		}

		// 라벨에 지금 언어의 글꼴(글자 표의 "FontName")을 입힌다.
		public void SetFont(UILabel label)
		{
			label.fontName = GetText("FontName");
		}
	}
}
