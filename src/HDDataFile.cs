using UnityEngine;

/// <summary>
/// Resources 의 탭 구분 텍스트 표 하나. 첫 줄은 열 이름이고, Load 가 다음 줄마다 readRow 를 한 번
/// 부른다. getInt/getString/getFloat 는 그 줄의 다음 열을 읽는다.
/// Load 는 생성 뒤에 부른다 (하위 클래스의 생성자 본문이 표를 만든 다음이어야 하므로).
/// </summary>
public abstract class HDDataFile
{
	readonly string mFileName;
	string[] mColumns;
	int mColumn;

	public HDDataFile(string fileName)
	{
		mFileName = fileName;
	}

	public void Load()
	{
		TextAsset asset = Resources.Load<TextAsset>(mFileName);
		if (asset == null)
		{
			Debug.LogError("HDDataFile: no table " + mFileName);
			return;
		}
		string[] lines = asset.text.Replace("\r", "").Split('\n');
		// 0 번 줄은 열 이름
		for (int i = 1; i < lines.Length; i++)
		{
			if (lines[i].Trim().Length == 0)
				continue;
			mColumns = lines[i].Split('\t');
			mColumn = 0;
			readRow();
		}
	}

	protected abstract void readRow();

	protected string getString()
	{
		return mColumn < mColumns.Length ? mColumns[mColumn++].Trim() : "";
	}

	protected int getInt()
	{
		string s = getString();
		return s.Length == 0 ? 0 : int.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
	}

	protected float getFloat()
	{
		string s = getString();
		return s.Length == 0 ? 0f : float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
	}
}
