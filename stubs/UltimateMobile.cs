// Stand-in for the Ultimate Mobile game service plug-in (sign-in and achievements). There is no
// server: the player's achievement progress stays here, as the service would keep it.
using System;
using System.Collections.Generic;

namespace SA.Common.Pattern {
	public abstract class Singleton<T> where T : class, new() {
		static T instance;
		public static T Instance => instance ??= new T();
		protected static void Renew () => instance = new T();
	}
}

public enum UM_ConnectionState { DISCONNECTED, CONNECTED }

public class UM_Result {
	public bool IsFailed;
}

public class UM_GameServiceManager : SA.Common.Pattern.Singleton<UM_GameServiceManager> {
	public static event Action OnPlayerConnected, OnPlayerDisconnected;
	public static event Action<UM_Result> ActionAchievementsInfoLoaded;

	public UM_ConnectionState ConnectionSate;
	public object player;
	// Progress by achievement id, 0 to 100.
	public readonly Dictionary<string, float> Progress = new();
	// When set, the service can't be reached and loads fail.
	public bool Unreachable;

	public void Connect () {
		ConnectionSate = UM_ConnectionState.CONNECTED;
		player = new object();
		OnPlayerConnected?.Invoke();
	}

	public void Disconnect () {
		ConnectionSate = UM_ConnectionState.DISCONNECTED;
		player = null;
		OnPlayerDisconnected?.Invoke();
	}

	public void UnlockAchievement (string id) => Progress[id] = 100f;

	public float GetAchievementProgress (string id) => Progress.TryGetValue(id, out float p) ? p : 0f;

	public void LoadAchievementsInfo () => ActionAchievementsInfoLoaded?.Invoke(new UM_Result { IsFailed = Unreachable });

	// A fresh service for the next run: signed out, no progress.
	public static void Reset () => Renew();
}
