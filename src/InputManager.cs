/*
 * Turns raw touches into static signals that other objects subscribe to. Each frame, Update
 * converts every touch to a world point and raycasts there against Layer on touch start and touch
 * end. A hit dispatches the hit object's instance ID on a signal chosen by whether a loading
 * screen is showing and whether a drag is active. The drag state comes from Draggable.ON_DRAG,
 * which is subscribed to in Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

/// <summary>
/// Manager class for input listeners, doesn't work with more than 1 touch
/// </summary>
public class InputManager : MonoBehaviour 
{
	[SerializeField] private Camera cam;

	[SerializeField] private LayerMask Layer;

	public static Signal ON_TOUCH_END = new Signal();
	public static Signal ON_TOUCH_START = new Signal();

	public static Signal ON_OBJECT_TOUCH_START = new Signal(typeof(int));
	public static Signal ON_OBJECT_TOUCH_END = new Signal(typeof(int));
	public static Signal ON_OBJECT_TOUCH_END_DRAGGING = new Signal(typeof(int));

	public static Signal ON_DRAG_STARTED = new Signal();

	public static Signal ON_OBJECT_TOUCH_START_LOADING = new Signal(typeof(int));

	/// <summary>
	/// Last touch position in world space; with several touches in a frame, the last one processed
	/// wins.
	/// </summary>
	public static Vector2 touch = new Vector2(0f, 0f);

	public static Dictionary<int, GameObject> touchingObjects = new Dictionary<int, GameObject>();

	/// <summary>
	/// Set by OnDrag. It decides whether a touch start is reported and which end signal a hit gets.
	/// </summary>
	private bool _isDragging;

	void Awake()
	{
		Draggable.ON_DRAG.Add(gameObject, "OnDrag");
	}

	void OnDrag(bool status)
	{
		_isDragging = status;
		if(status) {
			ON_DRAG_STARTED.Dispatch();
		}
	}

	private const int IDLE = 0;
	private const int STARTED = 1;
	private const int ENDED = 2;
	
	void Update () 
	{
		// loop to show all touches
		for (int i = 0; i < Input.touchCount; ++i)
		{
			touch = cam.ScreenToWorldPoint(Input.GetTouch(i).position);
			if (Input.GetTouch(i).phase == TouchPhase.Began) {
				// A zero-direction 2D raycast only finds colliders that contain the point.
				RaycastHit2D hit = Physics2D.Raycast(touch, Vector2.zero, Mathf.Infinity, Layer);
				// Object touch starts are dropped while dragging. While Loading shows, they go
				// only to the loading signal.
				if(hit && !Loading.isShowing && !_isDragging) ON_OBJECT_TOUCH_START.Dispatch(hit.transform.gameObject.GetInstanceID());
				if(hit && Loading.isShowing) ON_OBJECT_TOUCH_START_LOADING.Dispatch(hit.transform.gameObject.GetInstanceID());
				// Fires on every touch start, hit or not.
				ON_TOUCH_START.Dispatch();
			}
			else if (Input.GetTouch(i).phase == TouchPhase.Ended) {
				RaycastHit2D hit = Physics2D.Raycast(touch, Vector2.zero, Mathf.Infinity, Layer);
				if(hit && !_isDragging) ON_OBJECT_TOUCH_END.Dispatch(hit.transform.gameObject.GetInstanceID());
				else if(hit && _isDragging) ON_OBJECT_TOUCH_END_DRAGGING.Dispatch(hit.transform.gameObject.GetInstanceID());
				// Fires on every touch end, hit or not.
				ON_TOUCH_END.Dispatch();
			}
		}
	}
}
