using System;
using System.Diagnostics;

namespace HDNative
{
	/// <summary>
	/// The native (device) side as the requests see it.
	/// </summary>
	public static class NativeManager
	{
		// 기기 정보 로그: 운영체제와 디버거 연결 여부
		public static string Logger
		{
			get { return Environment.OSVersion.Platform + "-" + Environment.OSVersion.Version + (Debugger.IsAttached ? ";debugger" : ""); }
		}
	}
}
