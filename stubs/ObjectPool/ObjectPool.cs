// Stand-in for ObjectPool (a small pooling helper): reuses the instances of prefab components.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools instances per prefab. Spawn gives a recycled instance, active again, or a new clone of the
/// prefab; Recycle deactivates an instance, takes it out of its parent and keeps it for its
/// prefab's next Spawn (an instance that no pool spawned is destroyed instead).
/// </summary>
public static class ObjectPool
{
	static readonly Dictionary<Component, List<Component>> _free = new Dictionary<Component, List<Component>>();
	static readonly Dictionary<Component, Component> _prefabOf = new Dictionary<Component, Component>();

	public static void CreatePool<T>(T prefab) where T : Component
	{
		if (!_free.ContainsKey(prefab)) _free[prefab] = new List<Component>();
	}

	public static T Spawn<T>(T prefab) where T : Component
	{
		CreatePool(prefab);
		List<Component> free = _free[prefab];
		free.RemoveAll(c => c == null);
		T obj;
		if (free.Count > 0)
		{
			obj = (T)free[0];
			free.RemoveAt(0);
			obj.gameObject.SetActive(true);
		}
		else obj = Object.Instantiate(prefab);
		_prefabOf[obj] = prefab;
		return obj;
	}

	public static void Recycle<T>(this T obj) where T : Component
	{
		if (!_prefabOf.TryGetValue(obj, out Component prefab) || prefab == null) { Object.Destroy(obj.gameObject); return; }
		obj.gameObject.SetActive(false);
		obj.transform.parent = null;
		CreatePool(prefab);
		if (!_free[prefab].Contains(obj)) _free[prefab].Add(obj);
	}
}
