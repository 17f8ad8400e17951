using UnityEngine;

/// <summary>
/// Shows the finishing place as an English ordinal in the text mesh on the same object: 1st, 2nd,
/// 3rd, 4th, and 11th to 13th whatever their hundreds.
/// </summary>
[RequireComponent(typeof(tk2dTextMesh))]
public class PositionText : MonoBehaviour
{
	public void SetPosition(int place)
	{
		string suffix = "th";
		if(place % 100 / 10 != 1)
		{
			if(place % 10 == 1) suffix = "st";
			else if(place % 10 == 2) suffix = "nd";
			else if(place % 10 == 3) suffix = "rd";
		}
		GetComponent<tk2dTextMesh>().text = place + suffix;
	}
}
