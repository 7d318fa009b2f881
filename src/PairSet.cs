using System.Collections.Generic;

/// <summary>
/// 두 값을 짝지어 양쪽 방향으로 찾는 집합. 같은 값이 한쪽에 두 번 들어오면 Add가 예외를 던진다.
/// </summary>
public class PairSet<TFirst, TSecond>
{
	Dictionary<TFirst, TSecond> mForward = new Dictionary<TFirst, TSecond>();
	Dictionary<TSecond, TFirst> mBackward = new Dictionary<TSecond, TFirst>();

	public void Add(TFirst first, TSecond second)
	{
		if (mForward.ContainsKey(first) || mBackward.ContainsKey(second))
		{
			throw new System.ArgumentException("PairSet: duplicate pair " + first + " / " + second);
		}
		mForward.Add(first, second);
		mBackward.Add(second, first);
	}

	public bool TryGetSecond(TFirst first, out TSecond second)
	{
		return mForward.TryGetValue(first, out second);
	}

	public bool TryGetFirst(TSecond second, out TFirst first)
	{
		return mBackward.TryGetValue(second, out first);
	}
}
