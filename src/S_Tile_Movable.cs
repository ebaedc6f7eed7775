/*
 * Animates a grid tile between cells with coroutines: a straight move that can speed up and end
 * with a bounce, and a there-and-back nudge. Each public move first stops the running coroutine,
 * so only one motion drives the tile at a time, and isMoving is true while it runs. Initialize
 * must supply the grid controller before any move, because world positions come from its
 * GetWorldPosition.
 */
using UnityEngine;
using System.Collections;

public class S_Tile_Movable : MonoBehaviour
{
    public delegate void OnMoveEnd();

    private float _fillTime;
    /// <summary>
    /// Momentum stops growing once it reaches this value, though the last increment can push it
    /// slightly past.
    /// </summary>
    private static float MAX_MOMENTUM = 0.5f;
    public float _currentMomentum;

    private S_Tile tile;

    private IEnumerator moveCoroutine;

    private S_Tile[,] _gridTiles;
    private C_Grid _controllerGrid;

    private OnMoveEnd _onMoveEndCallback;

    public bool firstDrop = true;
    public static float momentumSpeed;
    public static float shakeAmplitude;
    public static float shakeSpeed;

    public bool doingFill;
    public bool isMoving;

    void Awake()
    {
        tile = GetComponent<S_Tile>();
    }

    public void Initialize(S_Tile[,] gridTiles, float fillTime, C_Grid controllerGrid)
    {
        _gridTiles = gridTiles;
        _fillTime = fillTime;
        _controllerGrid = controllerGrid;
    }

    public void Move(int newX, int newY, bool useMomentum, float initialSpeed, float time, bool doShake)
    {
        if (moveCoroutine != null)
        {
            StopCoroutine(moveCoroutine);
        }

        moveCoroutine = MoveCoroutine(newX, newY, useMomentum, initialSpeed, time, doShake);
        StartCoroutine(moveCoroutine);
    }

    public void MoveBackAndForth(int targetX, int targetY, float time, OnMoveEnd onMoveEndCallback = null)
    {
        if (moveCoroutine != null)
        {
            StopCoroutine(moveCoroutine);
        }

        moveCoroutine = MoveBackAndForthCoroutine(targetX, targetY, time, onMoveEndCallback);
        StartCoroutine(moveCoroutine);
    }

    /// <summary>
    /// Leaves the tile's XInfo and YInfo unchanged, which is what sends the second leg back to its
    /// cell; the callback runs before isMoving clears.
    /// </summary>
    IEnumerator MoveBackAndForthCoroutine(int targetX, int targetY, float time, OnMoveEnd onMoveEndCallback = null)
    {
        isMoving = true;

        Vector3 startPos = transform.position;
        Vector3 endPos = _controllerGrid.GetWorldPosition(targetX, targetY);
        // Elapsed time divided by time gives lerp progress from 0 to 1; the snap after the loop
        // covers a last frame that steps past the end.
        for (float t = 0; t <= 1 * time; t += Time.deltaTime)
        {
            tile.transform.position = Vector3.Lerp(startPos, endPos, t / time);
            yield return 0;
        }
        tile.transform.position = endPos;

        startPos = transform.position;
        endPos = _controllerGrid.GetWorldPosition(tile.XInfo, tile.YInfo);
        for (float t = 0; t <= 1 * time; t += Time.deltaTime)
        {
            tile.transform.position = Vector3.Lerp(startPos, endPos, t / time);
            yield return 0;
        }
        tile.transform.position = endPos;

        if (onMoveEndCallback != null)
        {
            onMoveEndCallback();
        }

        isMoving = false;
    }

    IEnumerator MoveCoroutine(int newX, int newY, bool useMomentum, float initialSpeed, float time, bool doShake)
    {
        isMoving = true;

        // The logical cell is updated before the animation, so grid code sees the new position
        // while the tile is still travelling.
        tile.XInfo = newX;
        tile.YInfo = newY;

        // Wait and do momentum
        _currentMomentum = initialSpeed;

        Vector3 startPos = transform.position;
        Vector3 endPos = _controllerGrid.GetWorldPosition(newX, newY);
        while (transform.position != endPos)
        {
            // Step per frame is momentum plus time in world units, not scaled by frame time;
            // momentum 0.1 and time 0.05 move the tile 0.15 units a frame.
            transform.position = Vector3.MoveTowards(transform.position, endPos, _currentMomentum + time);
            yield return null;

            if (useMomentum && _currentMomentum < MAX_MOMENTUM)
            {
                _currentMomentum += momentumSpeed * Time.deltaTime;
            }
        }

        // Do the shake
        if (doShake)
        {
            S_Tile_Clearable clearInfo = GetComponent<S_Tile_Clearable>();
            float shakeCounter = 0;
            startPos = transform.position;

            endPos = transform.position;

            // Absolute sine over 0 to about pi gives one rise and fall peaking at shakeAmplitude.
            while (shakeCounter < 3.141f)
            {
                // The bounce needs an S_Tile_Clearable that is not clearing; otherwise it ends at
                // once, but the reset and drop-end event still happen.
                if (clearInfo != null)
                {
                    if (!clearInfo.IsClearing)
                    {
                        endPos.y = startPos.y + Mathf.Abs(Mathf.Sin(shakeCounter) * shakeAmplitude);
                        tile.transform.position = endPos;
                        shakeCounter += Time.deltaTime * shakeSpeed;
                        yield return null;
                    }
                    else
                    {
                        break;
                    }
                }
                else
                {
                    break;
                }
            }

            // Reset position
            tile.transform.position = startPos;

            // OnTileDropEnd is raised only on moves that request the shake.
            if (tile.OnTileDropEnd != null)
            {
                tile.OnTileDropEnd(tile);
            }
        }

        isMoving = false;
    }
}
