using UnityEngine;

/// <summary>
/// Lets a tile be cleared: marks it as clearing (S_Tile_Movable cuts its landing bounce short),
/// runs the tile's one-shot clear callback and removes the tile at the end of the frame.
/// </summary>
public class S_Tile_Clearable : MonoBehaviour
{
    private bool _isClearing;

    protected S_Tile tile;

    public bool IsClearing
    {
        get { return _isClearing; }
    }

    void Awake()
    {
        tile = GetComponent<S_Tile>();
    }

    public void Clear()
    {
        if (_isClearing)
        {
            return;
        }

        _isClearing = true;

        if (tile != null)
        {
            tile.InvokeOnClearCallback();
        }

        Destroy(gameObject);
    }
}
