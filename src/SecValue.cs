/// <summary>
/// 저장되는 수치 하나. 값은 Value 에 그대로 들고 있고 (난독화 없음), int 와 양방향으로 바뀐다.
/// </summary>
public struct SecValueInt32
{
	/// <summary>
	/// The field is public and can be changed. Because the type is a struct, copies made by
	/// assignment or by passing it as an argument change independently of each other.
	/// </summary>
	public int Value;

	public SecValueInt32(int value) { Value = value; }

	public static implicit operator int(SecValueInt32 v) { return v.Value; }
	/// <summary>
	/// With both implicit conversions, a plain int can be stored and read back directly, as in x =
	/// 5 followed by int y = x.
	/// </summary>
	public static implicit operator SecValueInt32(int v) { return new SecValueInt32(v); }

	public override string ToString() { return Value.ToString(); }
}

public struct SecValueInt64
{
	public long Value;

	public SecValueInt64(long value) { Value = value; }

	public static implicit operator long(SecValueInt64 v) { return v.Value; }
	public static implicit operator SecValueInt64(long v) { return new SecValueInt64(v); }

	public override string ToString() { return Value.ToString(); }
}

public struct SecValueFloat
{
	public float Value;

	public SecValueFloat(float value) { Value = value; }

	public static implicit operator float(SecValueFloat v) { return v.Value; }
	public static implicit operator SecValueFloat(float v) { return new SecValueFloat(v); }

	/// <summary>
	/// Formats with the current culture, so the decimal separator follows the device locale.
	/// </summary>
	public override string ToString() { return Value.ToString(); }
}
