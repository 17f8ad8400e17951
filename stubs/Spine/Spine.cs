// Stand-in for the Spine runtime (skeletal animation). State only: nothing is posed or drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
	/// <summary>An image that a slot shows, by name.</summary>
	public class Attachment
	{
		public Attachment(string name) { Name = name; }
		public string Name { get; }
	}

	/// <summary>A slot: its attachment (null: none) and tint (0 to 1).</summary>
	public class Slot
	{
		public Slot(string name) { Name = name; }
		public string Name { get; }
		public Attachment attachment;
		public float R = 1, G = 1, B = 1, A = 1;
		public void SetColor(Color c) { R = c.r; G = c.g; B = c.b; A = c.a; }
	}

	/// <summary>
	/// Knows the slots that were set: SetAttachment makes a slot on first use; FindSlot answers null
	/// for one never set. Any attachment name is taken (the data is art); null or "null" is none.
	/// </summary>
	public class Skeleton
	{
		public readonly List<Slot> slots = new List<Slot>();
		public string SkinName { get; private set; }

		public void SetSkin(string name) { SkinName = name; }
		public Slot FindSlot(string name) { return slots.Find(s => s.Name == name); }
		public Attachment GetAttachment(string slot, string name) { return name == null || name == "null" ? null : new Attachment(name); }

		public void SetAttachment(string slot, string name)
		{
			Slot s = FindSlot(slot);
			if (s == null) slots.Add(s = new Slot(slot));
			s.attachment = GetAttachment(slot, name);
		}
	}

	/// <summary>An animation on a track; Next is queued after it.</summary>
	public class TrackEntry
	{
		public string Name;
		public bool Loop;
		public float Delay, Time;
		public TrackEntry Next;
	}

	/// <summary>
	/// Plays animations on tracks; each lasts DefaultLength (lengths are art). Complete fires when one
	/// ends, a looping one at each loop's end; an ended one stays current. A queued one starts when
	/// the one before has played its Delay.
	/// </summary>
	public class AnimationState
	{
		public const float DefaultLength = 0.5f;
		public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);
		public event CompleteDelegate Complete;
		readonly Dictionary<int, TrackEntry> _tracks = new Dictionary<int, TrackEntry>();

		public TrackEntry GetCurrent(int track) { return _tracks.TryGetValue(track, out TrackEntry e) ? e : null; }
		public TrackEntry SetAnimation(int track, string name, bool loop) { return _tracks[track] = new TrackEntry { Name = name, Loop = loop }; }

		/// <summary>A delay of 0 or less counts back from the previous animation's end.</summary>
		public TrackEntry AddAnimation(int track, string name, bool loop, float delay)
		{
			TrackEntry last = GetCurrent(track);
			if (last == null) return SetAnimation(track, name, loop);
			while (last.Next != null) last = last.Next;
			return last.Next = new TrackEntry { Name = name, Loop = loop, Delay = delay > 0 ? delay : Mathf.Max(0, DefaultLength + delay) };
		}

		public void Update(float delta)
		{
			foreach (int track in new List<int>(_tracks.Keys))
			{
				TrackEntry e = _tracks[track];
				int before = Ends(e.Time), after = Ends(e.Time += delta);
				for (int n = before + 1; n <= after && (e.Loop || n == 1) && GetCurrent(track) == e; n++) Complete?.Invoke(this, track, n);
				if (GetCurrent(track) == e && e.Next != null && e.Time >= e.Next.Delay - 1e-4f) _tracks[track] = e.Next;
			}
		}

		static int Ends(float time) { return (int)((time + 1e-4f) / DefaultLength); }
	}
}

/// <summary>
/// The Spine component: a skeleton and its state, advanced each frame by Time.deltaTime unless
/// freeze. Draws through its MeshRenderer. A clone gets a new skeleton, as the engine builds one.
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
public class SkeletonAnimation : MonoBehaviour
{
	public readonly Spine.Skeleton skeleton = new Spine.Skeleton();
	public readonly Spine.AnimationState state = new Spine.AnimationState();
	public bool freeze;
	/// <summary>Whether an animation set by AnimationName loops.</summary>
	public bool loop;

	/// <summary>Track 0's animation; another name plays at once (null is ignored).</summary>
	public string AnimationName
	{
		get { return state.GetCurrent(0)?.Name; }
		set { if (value != null && value != AnimationName) state.SetAnimation(0, value, loop); }
	}

	void Update() { if (!freeze) state.Update(Time.deltaTime); }
}
