using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Listens to signals (handler "On"): each probe keeps what its signals carried, and Log what every
/// probe heard, in order, as its name and the value (a racer as its id).
/// </summary>
public class Probe : MonoBehaviour
{
	public static readonly List<string> Log = new List<string>();
	public readonly List<object> Got = new List<object>();
	void On(object v) { Got.Add(v); Log.Add(name + (v is PlayerObj p ? p.id : v)); }

	/// <summary>A new probe on the signal, or the named one already there.</summary>
	public static Probe On(Signal signal, string name = null)
	{
		GameObject go = name == null ? null : GameObject.Find(name);
		Probe p = go != null ? go.GetComponent<Probe>() : new GameObject(name ?? "Probe").AddComponent<Probe>();
		signal.Add(p.gameObject, "On");
		return p;
	}
}

/// <summary>
/// Each test starts on a fresh engine: no objects, time at zero, its own PlayerPrefs file, the
/// stand-ins cleared, its own empty game server stand-in reachable through the host override. Game code must
/// not have logged an exception by the end.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string PrefsPath = Path.GetTempFileName();

	/// <summary>The test's own game server stand-in, empty at the start.</summary>
	protected static GameServer.Server Server;

	static int FreePort()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	/// <summary>Sends the game's requests to a closed port until the returned scope is disposed.</summary>
	protected static IDisposable ServerDown()
	{
		WWW.HostOverride = "127.0.0.1:" + FreePort();
		return new ServerBack();
	}

	sealed class ServerBack : IDisposable
	{
		public void Dispose() { WWW.HostOverride = "127.0.0.1:" + Server.Port; }
	}

	protected GameTest()
	{
		File.Delete(PrefsPath);
		PlayerPrefs.Path = PrefsPath;
		Server = new GameServer.Server(FreePort());
		Server.Start();
		WWW.HostOverride = "127.0.0.1:" + Server.Port;
		UnityEngine.Debug.Quiet = true;
		UnityEngine.Random.InitState(1);
		Host.Reset();
		Soomla.Store.SoomlaStore.Reset();
		GooglePlayGames.PlayGamesPlatform.Reset();
		UnityEngine.Advertisements.Advertisement.Reset();
		Everyplay.Reset();
		GoogleAnalytics.Reset();
		InstagramShare.Reset();
		SetStatic(typeof(BootSequence), "_hasBooted", false);
		SetStatic(typeof(PlayerProfileService), "_instance", null);
		SetStatic(typeof(GhostService), "_instance", null);
		SetStatic(typeof(PlayerService), "_cache", new System.Collections.Generic.Dictionary<int, JSONObject>());
		SetStatic(typeof(PlayerService), "_requests", 0);
	}

	public virtual void Dispose()
	{
		Server.Dispose();
		File.Delete(PrefsPath);
		Assert.Empty(Host.Errors);
	}

	protected static void SetStatic(Type type, string field, object value)
	{
		type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
	}

	/// <summary>A new inactive object with the component, under the parent if one is given.</summary>
	protected static T Make<T>(string name = null, GameObject parent = null) where T : Component
	{
		var go = new GameObject(name ?? typeof(T).Name);
		if(parent != null) go.transform.parent = parent.transform;
		else go.SetActive(false);
		return go.AddComponent<T>();
	}

	/// <summary>A new start (prefs read again, service built anew); wiped first: another device.</summary>
	protected void Restart(bool wipe = false)
	{
		if(wipe) File.Delete(PrefsPath);
		PlayerPrefs.Reload();
		SetStatic(typeof(PlayerProfileService), "_instance", null);
		new PlayerService();
	}

	/// <summary>Steps frames with a short real sleep until the condition holds: work on other threads.</summary>
	protected static void Until(Func<bool> done)
	{
		for(var end = DateTime.Now.AddSeconds(10); !done() && DateTime.Now < end; System.Threading.Thread.Sleep(1)) Host.Step();
		Assert.True(done());
	}

	/// <summary>The racer service built on the stored racers, and a new racer selected in the skin, white but for the hair and fur given.</summary>
	internal static void NewRacer(string rider = "Rider", string yak = "Yak", Country country = Country.Norway, List<YakSkinItem> skin = null, Color? hair = null, Color? fur = null)
	{
		Color w = Color.white;
		new PlayerService();
		PlayerService.CreateNewPlayer(rider, yak, country, skin ?? new List<YakSkinItem>(), new Dictionary<YakSkinItemClass, Color> {
			[YakSkinItemClass.PlayerHair] = hair ?? w, [YakSkinItemClass.PlayerSkin] = w, [YakSkinItemClass.YakFur] = fur ?? w, [YakSkinItemClass.YakBones] = w });
	}

	/// <summary>Boots through the start's objects until the first scene is loaded.</summary>
	protected static void Boot()
	{
		BootScene.Build();
		Assert.True(Host.StepUntil(() => Application.loadedLevelName == "Stable", 10f));
	}
}
