using UnityEngine;

/// <summary>
/// Holds sprites only; whoever reads the array decides what each index means.
/// </summary>
public class S_Container_Sprites : MonoBehaviour 
{
	#region Public Fields
	public Sprite[] sprites; // allow to populate array with Unity
	#endregion
}
