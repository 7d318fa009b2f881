using System;

/// <summary>
/// 게임이 쓰는 현재 시각.
/// </summary>
public static class HDTime
{
	public static DateTime Time { get { return DateTime.Now; } }
}
