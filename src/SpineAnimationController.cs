using UnityEngine;

/// <summary>
/// Plays the skeleton's animations on its first track.
/// </summary>
public class SpineAnimationController : MonoBehaviour
{
	private SkeletonAnimation _animation;

	void Awake()
	{
		_animation = GetComponent<SkeletonAnimation>();
	}

	/// <summary>
	/// Queued, the animation follows the current one after the delay; otherwise it plays at once.
	/// </summary>
	public void UpdateState(string state, bool loop = false, bool queue = false, float delay = 0f)
	{
		if(queue) _animation.state.AddAnimation(0, state, loop, delay);
		else _animation.state.SetAnimation(0, state, loop);
	}
}
