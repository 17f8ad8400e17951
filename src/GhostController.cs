using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Records the rider at each physics step of the race and plays back the loaded rivals and the
/// mountain's flag bearers along their snapshots. At the finish it tells whether the run beat the
/// racer's best (read when the race is loaded, before the finish stores a new one) and keeps a
/// record run's ghost locally and on the server, once the racer has a server id.
/// </summary>
public class GhostController : MonoBehaviour
{
	public static Signal ON_NEW_RECORD_SET = new Signal(typeof(bool));

	/// <summary>
	/// The ghosts raced, rivals then flag bearers.
	/// </summary>
	public static List<GhostData> Ghosts = new List<GhostData>();

	[SerializeField] private GameObject GhostPrefab;
	[SerializeField] private SkeletonAnimation PlayerSpine;

	private class Ghost
	{
		public Transform body;
		public SkeletonAnimation spine;
		public List<Snapshot> snapshots;
		public int index;
	}

	private List<Ghost> _ghosts = new List<Ghost>();
	private Dictionary<float, Snapshot> _recording = new Dictionary<float, Snapshot>();
	private float _time;
	private float _finishTime;
	private float _best;

	void Awake()
	{
		_best = PlayerModel.GetRecord(ProgressModel.CurrentMountain);
		Ghosts = new List<GhostData>();
		Timer.OnTimerFinishSignal.Add(gameObject, "OnRaceFinish");
	}

	void Start()
	{
		foreach(GhostData g in GhostService.LoadedGhosts)
		{
			AddGhost(g).ApplySkin(PlayerService.GetSkin(g.id), PlayerService.GetHairColor(g.id), PlayerService.GetSkinColor(g.id), PlayerService.GetFurColor(g.id), PlayerService.GetBoneColor(g.id));
		}

		Mountain mountain = ProgressModel.CurrentMountain;
		if(FlagBearerModel.HasLoadedData(mountain))
		{
			foreach(Medal medal in new Medal[] { Medal.Gold, Medal.Silver, Medal.Bronze })
			{
				GhostData g = FlagBearerModel.GetFlagBearerData(mountain, medal);
				AddGhost(g).ApplySkin(FlagBearerModel.GetSkin(g.id, ProgressModel.CurrentWorld));
			}
		}
	}

	SpineSkinController AddGhost(GhostData data)
	{
		GameObject go = (GameObject)Instantiate(GhostPrefab);
		Ghost ghost = new Ghost { body = go.transform, spine = go.GetComponent<SkeletonAnimation>(), snapshots = new List<Snapshot>(data.snapshots.Values) };
		Ghosts.Add(data);
		_ghosts.Add(ghost);
		Play(ghost);
		return go.GetComponent<SpineSkinController>();
	}

	/// <summary>
	/// The ghosts ride on after the rider's finish.
	/// </summary>
	void FixedUpdate()
	{
		if(GameController.IsPlaying) Record(_time);
		if(GameController.IsPlaying || GameController.HasFinished) _time += Time.fixedDeltaTime;

		foreach(Ghost ghost in _ghosts) Play(ghost);
	}

	void Record(float time)
	{
		Snapshot s = new Snapshot();
		s.time = time;
		s.posX = PlayerPhysicsController.BodyPosition.x;
		s.posY = PlayerPhysicsController.BodyPosition.y;
		s.rotation = PlayerPhysicsController.BodyRotation;
		s.timeScale = Time.timeScale;
		s.spineAnimation = PlayerSpine.AnimationName;
		_recording[time] = s;
	}

	/// <summary>
	/// Moves the ghost between the snapshots either side of the race time.
	/// </summary>
	void Play(Ghost ghost)
	{
		List<Snapshot> s = ghost.snapshots;
		while(ghost.index < s.Count - 1 && s[ghost.index + 1].time <= _time) ghost.index++;
		Snapshot a = s[ghost.index];
		Snapshot b = ghost.index + 1 < s.Count ? s[ghost.index + 1] : a;
		float f = b.time > a.time ? (_time - a.time) / (b.time - a.time) : 0f;
		float z = ghost.body.position.z;
		ghost.body.position = Vector3.Lerp(new Vector3(a.posX, a.posY, z), new Vector3(b.posX, b.posY, z), f);
		ghost.body.eulerAngles = new Vector3(0f, 0f, a.rotation);
		ghost.spine.AnimationName = a.spineAnimation;
	}

	/// <summary>
	/// The run ends with a snapshot at the finish time, so a ghost's last snapshot is its finish.
	/// </summary>
	void OnRaceFinish(float time)
	{
		Record(time);
		_finishTime = time;
		bool isRecord = _best == 0f || time < _best;
		ON_NEW_RECORD_SET.Dispatch(isRecord);
		if(!isRecord) return;

		// A racer not registered yet gets its id after the finish (FinishPanelController).
		if(PlayerModel.id < 0) PlayerService.ON_PLAYER_ID_ASSIGNED.AddOnce(gameObject, "SaveGhost");
		else SaveGhost(PlayerModel.id);
	}

	/// <summary>
	/// Nothing is kept when the racer could not be registered (id 0).
	/// </summary>
	void SaveGhost(int id)
	{
		if(id == 0) return;
		PlayerProfileService.SaveGhost(id, GhostService.ProcessGhostData(_recording).print(false), ProgressModel.CurrentMountain, _finishTime);
		GhostService.SaveGhost(id, ProgressModel.CurrentWorld, ProgressModel.CurrentMountain, _recording, _finishTime);
	}
}
