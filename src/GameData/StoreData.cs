using System.Collections.Generic;
using HDStruct;

/// <summary>
/// 마석 상점 표 (상품 칸 0~12 순서).
/// </summary>
public class MagicStoneStoreTable : HDDataFile
{
	private List<MagicStoneStoreData> mData = new List<MagicStoneStoreData>();

	public MagicStoneStoreTable() : base("MagicStoneStore") { }

	public MagicStoneStoreData GetData(int index)
	{
		return mData[index];
	}

	public int GetCount()
	{
		return mData.Count;
	}

	protected override void readRow()
	{
		MagicStoneStoreData data = new MagicStoneStoreData();
		int nIndex = getInt();
		data.strTitle = getString();
		data.strComment = getString();
		data.nGiveValue = getInt();
		mData.Insert(nIndex, data);
	}
}

/// <summary>
/// 아이템(골드) 상점 표.
/// </summary>
public class ItemStoreTable : HDDataFile
{
	private List<ItemStoreData> mData = new List<ItemStoreData>();

	public ItemStoreTable() : base("ItemStore") { }

	public ItemStoreData GetData(int index)
	{
		return mData[index];
	}

	protected override void readRow()
	{
		ItemStoreData data = new ItemStoreData();
		int nIndex = getInt();
		data.nGiveValue = getInt();
		mData.Insert(nIndex, data);
	}
}

/// <summary>
/// 패키지 상점 표. 같은 패키지 번호의 줄들(구성품)을 묶어, 표에 나온 순서(0 부터)로 돌려준다.
/// 한 번만 사는 패키지(nProductType 0)는 번호가 그 순서와 같다.
/// </summary>
public class PackageStoreTable : HDDataFile
{
	private Dictionary<int, List<PackageStoreData>> mData = new Dictionary<int, List<PackageStoreData>>();

	public PackageStoreTable() : base("PackageStore") { }

	public Dictionary<int, List<PackageStoreData>> GetOriginalData()
	{
		return mData;
	}

	protected override void readRow()
	{
		PackageStoreData data = new PackageStoreData();
		data.nPackageNumber = getInt();
		data.nInNumber = getInt();
		data.nProductType = getInt();
		data.strTitle = getString();
		data.strComment = getString();
		data.nMissionType = getInt();
		data.nMissionCondition = getInt();
		data.nGiveType = getInt();
		data.nGiveValue = getInt();
		// 새 패키지 번호면 다음 순서에 묶음을 연다
		if (mData.Count == 0 || mData[mData.Count - 1][0].nPackageNumber != data.nPackageNumber)
			mData.Add(mData.Count, new List<PackageStoreData>());
		mData[mData.Count - 1].Add(data);
	}
}
