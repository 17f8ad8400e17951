using UnityEngine;

/// <summary>SHELL (issue 6).</summary>
public class SpineOptimiser : MonoBehaviour
{
}
