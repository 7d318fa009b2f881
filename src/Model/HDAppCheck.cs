namespace Model
{
	/// <summary>
	/// API 무결성 정보: the code the requests send is the game build's module id, which the
	/// deterministic compiler derives from the code itself, so any change to the game changes it.
	/// </summary>
	public static class HDAppCheck
	{
		public static string GetCode()
		{
			return typeof(HDAppCheck).Assembly.ManifestModule.ModuleVersionId.ToString("N");
		}
	}
}
