using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace HDNetwork
{
	// 통신 완료 후 성공/실패를 알려준다
	public delegate void NetworkCallBack(bool bSuccess);
	// 직접 요청(GET)의 결과 코드와 받은 문자열
	public delegate void DirectNetworkCallBack(HDNetworkCode netCode, string strResult);

	public enum HDNetworkCode { Success = 0, NetworkPoor }

	// 서버 응답의 "result" 값
	public enum NetworkProtocol { OK = 0 }

	/// <summary>
	/// Scene object that sends the Web_ requests: POSTs Request() to GetURL() through WWW and hands the
	/// answer to Receive (code 0, or -1 on failure or time-out).
	/// </summary>
	public class NetworkManager : MonoBehaviour
	{
		public static NetworkManager instance;

		public string DefaultURL = "https://sign.game-server.example/prod/";

		// 응답을 기다리는 최대 시간 (초)
		public float TimeOut = 10f;

		void Awake()
		{
			instance = this;
		}

		/// <summary>
		/// The body is built now, from the state at the call. bTouchBlock blocks touch until the answer.
		/// </summary>
		public void Web_Request(NetworkBase web, bool bTouchBlock)
		{
			Dictionary<string, string> headers = new Dictionary<string, string>();
			headers.Add("Content-Type", "application/json; charset=utf-8");
			byte[] body = Encoding.UTF8.GetBytes(web.Request());

			if (bTouchBlock)
				DataManager.instance.TouchBlock(true, true);

			StartCoroutine(SendRequest(web, new WWW(web.GetURL(), body, headers), bTouchBlock));
		}

		IEnumerator SendRequest(NetworkBase web, WWW www, bool bTouchBlock)
		{
			yield return Wait(www);

			if (bTouchBlock)
				DataManager.instance.TouchBlock(false, false);

			bool bSuccess = www.isDone && string.IsNullOrEmpty(www.error);
			web.m_bIsFinished = true;
			web.m_bIsSuccess = bSuccess;
			web.Receive(bSuccess ? 0 : -1, bSuccess ? www.text : string.Empty, www.isDone ? www.error : "timeout");
		}

		// WWW가 끝나거나 TimeOut 초가 지날 때까지 기다린다
		IEnumerator Wait(WWW www)
		{
			float fStart = Time.realtimeSinceStartup;
			while (www.isDone == false)
			{
				if (Time.realtimeSinceStartup - fStart >= TimeOut)
				{
					www.Dispose();
					yield break;
				}
				yield return null;
			}
		}

		/// <summary>
		/// GETs url and calls back with Success and the text, or NetworkPoor on failure or time-out.
		/// </summary>
		public void DirectWeb_Request(string url, DirectNetworkCallBack callback)
		{
			StartCoroutine(SendDirect(new WWW(url), callback));
		}

		IEnumerator SendDirect(WWW www, DirectNetworkCallBack callback)
		{
			yield return Wait(www);

			if (www.isDone && string.IsNullOrEmpty(www.error))
				callback(HDNetworkCode.Success, www.text);
			else
				callback(HDNetworkCode.NetworkPoor, string.Empty);
		}
	}
}
