using UnityEngine;

// The engine's part: load the scene, then run frames until the start-up has answered.
public static class Program
{
	public static int Main()
	{
		Scene.Build();
		bool started = Engine.RunUntil(Scene.Started, 600);
		Debug.Log(started ? "Start-up finished after " + Time.frameCount + " frames: signed in as " + Social.localUser.userName + ", ads loaded, store ready"
			: "Start-up did not finish");
		return started && Engine.Exceptions.Count == 0 ? 0 : 1;
	}
}
