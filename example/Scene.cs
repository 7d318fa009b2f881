using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The scene the engine would load: GameMain and the managers that live in it, their references
/// to each other linked and every other serialized field given a blank placeholder.
/// </summary>
public static class Scene
{
	static readonly Type[] Parts = {
		typeof(GameMain), typeof(DataManager), typeof(HDPopup.PopupManager), typeof(HDNetwork.NetworkManager),
		typeof(HDSceneManager), typeof(HDStore.StoreManager), typeof(Purchaser), typeof(AdsManager),
		typeof(HDSound.SoundManager), typeof(HDSocial.SocialManager) };

	public static GameMain Build()
	{
		Engine.Reset();
		GameObject root = new GameObject("Scene");
		root.SetActive(false);
		List<Component> parts = new List<Component>();
		foreach (Type t in Parts)
		{
			GameObject go = new GameObject(t.Name);
			go.transform.SetParent(root.transform);
			parts.Add(go.AddComponent(t));
		}
		foreach (Component c in parts)
		{
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				Component other = parts.Find(p => p.GetType() == f.FieldType);
				if (other != null && f.GetValue(c) == null)
					f.SetValue(c, other);
			}
			Engine.FillSerializedFields(c, 5);
		}
		// Loading the scene: every Awake runs, GameMain's first; Start follows on the first frame.
		root.SetActive(true);
		return (GameMain)parts[0];
	}

	// The start-up's asynchronous work has answered: sign-in, the ad loads and the store set-up.
	public static bool Started()
	{
		return HDSocial.SocialManager.instance.m_bConnectCompleteFlag && AdsManager.Instance != null && AdsManager.Instance.IsLoaded()
			&& Purchaser.Instance.Price((Purchaser.IAPProduct)0) != "-";
	}
}
