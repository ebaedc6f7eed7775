using UnityEngine;

/// <summary>
/// Carries no logic of its own; everything comes from S_Tutorial.
/// </summary>
public class S_Tutorial_One : S_Tutorial
{
}
