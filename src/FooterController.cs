using UnityEngine;

/// <summary>SHELL (issue 4).</summary>
public class FooterController : MonoBehaviour
{
	public void UpdateFooter(Mountain m) { }
}
