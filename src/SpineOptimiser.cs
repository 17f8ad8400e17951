using UnityEngine;

/// <summary>
/// Added to the start's Spine characters; it does nothing itself.
/// </summary>
public class SpineOptimiser : MonoBehaviour
{
}
