/*
 * Lays out a grid of pooled swatch views, one per configured colour, and keeps one of them
 * selected. Each swatch's ON_SELECTED feeds OnSwatchSelected. That method clears every swatch,
 * marks the chosen one, records its colour and dispatches ON_SWATCH_SELECTED with this controller,
 * so listeners can read selectedColor and associatedClass.
 */
using UnityEngine;
using System.Collections.Generic;

public class SwatchController : MonoBehaviour 
{
	[SerializeField] private SwatchView SwatchPrefab;
	[SerializeField] private List<Color> SwatchColors = new List<Color>(); 
	[SerializeField] private YakSkinItemClass AssociatedClass;
	[SerializeField] private int Columns = 3;
	[SerializeField] private float Padding = 50;

	private List<SwatchView> _swatches = new List<SwatchView>();
	private Color _selectedColor;
	private YakSkinItemClass _associatedClass;

	public Signal ON_SWATCH_SELECTED = new Signal(typeof(SwatchController));

	private void Awake()
	{
		ObjectPool.CreatePool<SwatchView>(SwatchPrefab);
		int currentColumn = 0;
		float x =0;
		float y =0;
		for(int i =0; i<SwatchColors.Count; i++)
		{
			var instance = ObjectPool.Spawn<SwatchView>(SwatchPrefab);
			// With Columns 3, swatch i=4 sits in column 1 and row 4/3=1, so it is offset right by
			// one width plus padding and down by one height plus padding.
			x = (instance.width+Padding)*currentColumn;
			y = - ((instance.height+Padding)* Mathf.FloorToInt(i/Columns));

			// The position is a world-space offset from this object, set before the swatch is
			// parented.
			instance.gameObject.transform.position = new Vector3( gameObject.transform.position.x +x, gameObject.transform.position.y +y, gameObject.transform.position.z);
			instance.gameObject.transform.parent = gameObject.transform;
			instance.transform.name ="Swatch Item "+ i.ToString();
			instance.color = SwatchColors[i];
			instance.selected = false;
			instance.ON_SELECTED.Add(gameObject,"OnSwatchSelected");
			_swatches.Add(instance);

			currentColumn++;
			if (currentColumn >= Columns)
				currentColumn = 0;
		}

		_associatedClass = AssociatedClass;
	}

	/// <summary>
	/// Start runs after every Awake and selects the first swatch, so a colour is set and announced.
	/// With no colours, nothing is selected and selectedColor stays the default Color.
	/// </summary>
	private void Start()
	{
		if (_swatches.Count > 0)
		{
			_swatches[0].selected = true; 
			OnSwatchSelected(_swatches[0]);
		}
	}
	
	private void OnSwatchSelected(SwatchView swatch)
	{
		foreach(var swatchItem in _swatches)
		{
			swatchItem.selected = false;
		}
		swatch.selected = true;
		_selectedColor = swatch.color;
		ON_SWATCH_SELECTED.Dispatch(this);
	}

	public void SetToRandom()
	{
		// The integer overload of Random.Range excludes the upper bound, so the index falls in
		// 0..Count-1; at least one swatch is needed.
		int index = Random.Range(0,_swatches.Count);
		_swatches[index].selected= true;
		OnSwatchSelected(_swatches[index]);
	}

	public Color selectedColor
	{
		get
		{
			return _selectedColor;
		}
	}

	public YakSkinItemClass associatedClass
	{
		get
		{
			return _associatedClass;
		}
	}
}
