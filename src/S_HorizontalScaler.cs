using UnityEngine;

/// <summary>
/// Utility script for scaling bars that only deal with horizontal navigation
/// </summary>
public class S_HorizontalScaler : MonoBehaviour
{
    #region Private Fields
    private float           _minValue;
    private float           _maxValue;

    private Vector2         _targetSize;
    private RectTransform   _rect;
    #endregion


    #region Unity Callback Methods
    private void Start ()
    {
        Initialize ( 0, 855);                       // testing float %
    }


    private void Update ()
    {
        // Keyboard shortcuts that call SetValueTo with fixed fractions.
        if ( Input.GetKeyDown ( KeyCode.P ) )
        {
            SetValueTo(0.25f);
        }
        else if ( Input.GetKeyDown ( KeyCode.L ) )
        {
            SetValueTo ( 0.50f );
        }
        else if ( Input.GetKeyDown ( KeyCode.O ) )
        {
            SetValueTo ( 0.75f );
        }
    }
    #endregion


    #region Initializer
    /// <summary>
    /// Cache needed values and clamp entered value from normalizer
    /// </summary>
    public void Initialize ( float minValue, float maxValue )
    {
        // Must run before SetValueTo, which uses _rect and the cached size.
        _rect = GetComponent<RectTransform> ();
        // Copies the current size so y stays unchanged when only x is set later.
        _targetSize = _rect.sizeDelta;
        _minValue = minValue;
        _maxValue = maxValue;
    }
    #endregion


    #region Public Methods
    /// <summary>
    /// User normalizer value to scale the size of rect transform.
    /// </summary>
    public void SetValueTo(float normalizedValue)
    {
        // normalized value will be '0.25' -> "forMyBar" means multiply 25% of the whole length
        _targetSize.x = (_maxValue - _minValue) * normalizedValue + _minValue;
        // With Initialize(0, 855), a value of 0.25 gives a width of 213.75, and 1.2 gives 1026,
        // past maxValue.
        _rect.sizeDelta = _targetSize;
    }
    #endregion
}
