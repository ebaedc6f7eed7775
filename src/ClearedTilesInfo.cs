/*
 * Event arguments carrying a ClearedTiles value, set by the constructor.
 */
using System;

public class ClearedTilesInfo : EventArgs
{
     public ClearedTiles clearedTiles;

     public ClearedTilesInfo(ClearedTiles clearedTiles)
     {
          this.clearedTiles = clearedTiles;
     }
}
