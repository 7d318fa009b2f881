using System;
using UnityEngine;

/// <summary>
/// 공용 도구: 기기 고유 ID, 시간에 따른 사인 곡선, 스프라이트를 틀에 맞추는 크기 계산.
/// </summary>
public class Util
{
	public static readonly Util instance = new Util();

	const string UniqueIDKey = "UniqueID";

	// 처음 한 번 만들어 PlayerPrefs 에 저장하고 이후에는 같은 값을 돌려준다
	public string GetUniqueID()
	{
		string id = PlayerPrefs.GetString(UniqueIDKey, "");
		if (string.IsNullOrEmpty(id))
		{
			id = Guid.NewGuid().ToString("N");
			PlayerPrefs.SetString(UniqueIDKey, id);
			PlayerPrefs.Save();
		}
		return id;
	}

	// startTime 부터 time 초 동안 0 도에서 angle 도까지 진행하는 사인 값에 height 를 곱한다 (time 이후는 끝 값 유지)
	public double GetSin(float angle, float startTime, float height, float time)
	{
		float t = Mathf.Clamp01((Time.realtimeSinceStartup - startTime) / time);
		return height * Math.Sin(angle * t * Math.PI / 180.0);
	}

	// 한 변이 size 인 정사각형 틀 안에 여백 비율 margin 을 두고 비율을 지켜 맞춘다
	public static void PerfectRect(int size, UISprite sprite, float margin)
	{
		Fit(size, size, sprite, margin);
	}

	// frame 스프라이트 크기 안에 맞춘다
	public static void PerfectRectSetting(UISprite frame, UISprite sprite, float margin)
	{
		Fit(frame.width, frame.height, sprite, margin);
	}

	static void Fit(int width, int height, UISprite sprite, float margin)
	{
		if (sprite.width <= 0 || sprite.height <= 0)
		{
			sprite.width = sprite.height = 1;
		}
		float scale = Math.Min(width * (1f - margin * 2f) / sprite.width, height * (1f - margin * 2f) / sprite.height);
		sprite.width = (int)Math.Round(sprite.width * scale);
		sprite.height = (int)Math.Round(sprite.height * scale);
	}
}
