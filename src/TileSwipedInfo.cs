/*
 * Event arguments for a tile swipe. They carry the generic tile type, its color and a count, all
 * set by the constructor.
 */
using System;

public class TileSwipedInfo :EventArgs
{
     public GenericTileType gTileType;
     public ColorType colorType;
     public int count;

     public TileSwipedInfo(GenericTileType gTileType, ColorType colorType, int count)
     {
          this.gTileType = gTileType;
          this.colorType = colorType;
          this.count = count;
     }
}
