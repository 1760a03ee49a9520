/*
 * Fills an 11 by 11 grid with tile sprites of weighted random type at random quarter-turn angles,
 * draws them every frame and turns a clicked tile a further 90 degrees. Init runs
 * InitGameVariables first because MakeNewTile, called from InitGraphics, reads the weights and
 * cell positions set there. pTilePos, m_iTileType, m_iTileRotation and m_pGameTiles are all
 * indexed [x, y] for the same cell.
 */
using System;
using System.Timers;
using UnityEngine;

public class ArcadeMode : Base2DGame
{
  #region Members
  //---Constants-------------------------------------------------------//
  protected const int TILE_TYPE_CROSS			 = 0;
  protected const int TILE_TYPE_CROSS_SPEED  = 1;
  protected const int TILE_TYPE_STRAIGHT		 = 2;
  protected const int TILE_TYPE_STRAIGHT_SPEED = 3;
  protected const int TILE_TYPE_TURN			 = 4;
  protected const int TILE_TYPE_TURN_SPEED   = 5;

  protected const int TILE_TYPE_COUNT        = 6;
 
  //---Graphics--------------------------------------------//
  public Texture2D GfxGameBackground;
  public Texture2D GfxTile_Cross;
  public Texture2D GfxTile_CrossSpeed;
  public Texture2D GfxTile_Straight;
  public Texture2D GfxTile_StraightSpeed;
  public Texture2D GfxTile_Turn;
  public Texture2D GfxTile_TurnSpeed;
  public Texture2D GfxTile_OreOverlay;
  public Texture2D GfxTileSpeedAnim_Cross;
  public Texture2D GfxTileSpeedAnim_Straight;
  public Texture2D GfxTileSpeedAnim_Turn;
  public Texture2D dimensionGuide800x600;
  
  protected PhantomTexture m_pGameBackground;
  protected PhantomTexture[] m_pCrossTile = new PhantomTexture[2];
  protected PhantomTexture[] m_pStraightTile = new PhantomTexture[2];
  protected PhantomTexture[] m_pTurnTile = new PhantomTexture[2];
  protected PhantomTexture dimensionGuide800x600Texture;

  //---Position Data---------------------------------------//
  protected PhantomPoint[,] pTilePos = new PhantomPoint[11, 11];
  
  /// <summary>
  /// Counts how often each type has been picked; ChooseTileType compares it with the weight to
  /// shrink overused types.
  /// </summary>
  protected int[] m_iTypeCount = new int[TILE_TYPE_COUNT];
  protected int[] m_iTypeChance = new int[TILE_TYPE_COUNT];

  protected int[,]   m_iTileType     = new int[11,11];
  /// <summary>
  /// Target angle of each tile in degrees, kept to 0, 90, 180 or 270.
  /// </summary>
  protected float[,] m_iTileRotation = new float[11,11];
  //---Tile Maps-------------------------------------------//

  protected PhantomTileMap[] m_pSpeedTileTilemap = new PhantomTileMap[3];
  /// <summary>
  /// One animation per speed kind is shared by every sprite of that kind, so those tiles animate in
  /// step.
  /// </summary>
  protected AnimatingTileMap[] m_pSpeedTileAnimTilemap = new AnimatingTileMap[3];
  protected PhantomSprite[,] m_pGameTiles = new PhantomSprite[11,11];

  #endregion  
  #region Methods
  public ArcadeMode()
  {
  }

  public override void Init()
  {
    InitGameVariables();
    InitGraphics();
    InitSounds();
  } 
  public override void InitGameVariables()
  {
    base.InitGameVariables();
    for ( int i = 0; i < TILE_TYPE_COUNT; ++i)
    {
      this.m_iTypeCount[i] = 0;
    }
    SetTileTypeChances();

    for ( int x = 0; x < 11; ++x )
    { 
      for ( int y = 0; y < 11; ++y )
      {
        // Cells step 0.05 across and about 0.0889 down, matching the tile size. For indexes 0 to
        // 10, x runs from 0.15 to 0.65 and y from about 0.047 to 0.936.
        this.pTilePos[x,y] = new PhantomPoint( 0.15f + x * 0.05f, 0.04722222222f + y * 0.08888888889f );
      }
    }
  }
  public override void InitGraphics()
  {
    base.InitGraphics();
    this.m_pGameBackground = new PhantomTexture(GfxGameBackground);

    this.m_pCrossTile[0]    = new PhantomTexture(GfxTile_Cross, 0.05f,0.08888888889f);
    this.m_pCrossTile[1]    = new PhantomTexture(GfxTile_CrossSpeed, 0.05f,0.08888888889f);
    this.m_pStraightTile[0] = new PhantomTexture(GfxTile_Straight, 0.05f, 0.08888888889f);
    this.m_pStraightTile[1] = new PhantomTexture(GfxTile_StraightSpeed, 0.05f, 0.08888888889f);
    this.m_pTurnTile[0]     = new PhantomTexture(GfxTile_Turn, 0.05f, 0.08888888889f);
    this.m_pTurnTile[1]     = new PhantomTexture(GfxTile_TurnSpeed, 0.05f, 0.08888888889f);

    this.m_pSpeedTileTilemap[0]          = new PhantomTileMap(GfxTileSpeedAnim_Cross, 0.05f, 0.08888888889f, 128.0f, 128.0f, 2, 3, 0, 256.0f, 384.0f);
    this.m_pSpeedTileTilemap[1]          = new PhantomTileMap(GfxTileSpeedAnim_Straight, 0.05f, 0.08888888889f, 128.0f, 128.0f, 2, 3, 0, 256.0f, 384.0f);
    this.m_pSpeedTileTilemap[2]          = new PhantomTileMap(GfxTileSpeedAnim_Turn, 0.05f, 0.08888888889f, 128.0f, 128.0f, 2, 3, 0, 256.0f, 384.0f);
    for ( int i = 0; i < 3; ++i )
    {
      this.m_pSpeedTileAnimTilemap[i] = new AnimatingTileMap( m_pSpeedTileTilemap[i], 0, 5, 8.0f );
      this.m_pSpeedTileAnimTilemap[i].StartAnimating();
    }

    for ( int x = 0; x < 11; ++x)
    {
      for ( int y = 0; y < 11; ++y )
      {
        // This loop must follow the texture and animation setup above, since MakeNewTile wraps
        // those objects in sprites.
        m_pGameTiles[x,y] = MakeNewTile(x,y);
      }
    }
    dimensionGuide800x600Texture     = new PhantomTexture(dimensionGuide800x600, 0.78125f, 1.0f);
  }
  public override void InitSounds()
  {
    base.InitSounds();
  }
  
  public override void UpdateGame()
  {
    Draw();
    
  }
  public override void Draw()
  {
    //---Draw Background-------------------------------------//
   
    this.m_pGameBackground.DrawMid(0.5f, 0.5f, null);

    //---Draw Tiles------------------------------------------//
    for (int x = 0; x < 11; ++x )
    {
      for (int y = 0; y < 11; ++y)
      {
        // Update runs before Draw so each tile is drawn with its state for this frame.
        m_pGameTiles[x, y].Update();
        m_pGameTiles[x, y].Draw();
      }
    }
    dimensionGuide800x600Texture.DrawMid(0.5f, 0.5f, null);
  }
  public override void HandleInput()
  {
    base.HandleInput();

    //--- Tile Rotations---------------------------------------//
    PhantomPoint mouseCoord = PhantomUtil.GetCurrentMouseCoord();
    for (int x = 0; x < 11; ++x )
    {
      for (int y = 0; y < 11; ++y)
      {
        // The hit box is 30/640 by 80/960, about 0.047 by 0.083. That is a little smaller than the
        // 0.05 by 0.0889 cell, so clicks on the seams between tiles hit no tile.
        if (PhantomUtil.CreateRectFromCenterCoord(pTilePos[x, y].x, pTilePos[x, y].y, 30 / 640.0f, 80 / 960.0f).Contains(mouseCoord))
        {
          // A click is ignored while the tile still has queued actions, so a new turn cannot start
          // mid-turn.
          if (Input.GetMouseButtonUp(0) && m_pGameTiles[x, y].ActionsQueueEmpty())
          {
            this.m_iTileRotation[x, y] = this.m_iTileRotation[x, y] + 90;
            // From 270 the target would be 360. Instead the sprite is set to -90, the same pose,
            // and turned to 0, so the angle stays in range and the tile still turns forward by 90.
            if (this.m_iTileRotation[x, y] == 360.0f)
            {
              m_pGameTiles[x, y].SetRotation(-90.0f);
              this.m_iTileRotation[x, y] = 0.0f;
            }
            // The turn runs over 150 ms from the sprite's present angle to the new target.
            m_pGameTiles[x, y].QueueRotation(PhantomUtil.PhantomGetTimeMS(), 150, m_pGameTiles[x, y].GetRotation(), this.m_iTileRotation[x, y]);
          }
        }
      }
    }

    
  }
  
  public PhantomSprite MakeNewTile(int xPos, int yPos)
  {
    int iType = ChooseTileType();

    PhantomSprite pSprite = new PhantomSprite(m_pCrossTile[0]);
    switch (iType)
    {
      case TILE_TYPE_CROSS:
        {
          pSprite = new PhantomSprite(m_pCrossTile[0]);
          break;
        }
      case TILE_TYPE_CROSS_SPEED:
        {
          pSprite = new PhantomSprite(m_pSpeedTileAnimTilemap[0]);
          break;
        }
      case TILE_TYPE_STRAIGHT:
        {
          pSprite = new PhantomSprite(m_pStraightTile[0]);
          break;
        }
      case TILE_TYPE_STRAIGHT_SPEED:
        {
          pSprite = new PhantomSprite(m_pSpeedTileAnimTilemap[1]);
          break;
        }
      case TILE_TYPE_TURN:
        {
          pSprite = new PhantomSprite(m_pTurnTile[0]);
          break;
        }
      case TILE_TYPE_TURN_SPEED:
        {
          pSprite = new PhantomSprite(m_pSpeedTileAnimTilemap[2]);
          break;
        }
    }
    
    pSprite.SetMidPosition(pTilePos[xPos,yPos]);
    // Each new tile grows in from scale 0 to 1 over 250 ms.
    pSprite.QueueScale(PhantomUtil.PhantomGetTimeMS(), 0.0f, 1.0f, 250.0f);
    m_iTileType[xPos, yPos] = iType;
    // Random.Range with int bounds excludes the upper bound, so the starting angle is 0, 90, 180
    // or 270.
    m_iTileRotation[xPos, yPos] = 90 * UnityEngine.Random.Range(0, 4);
    pSprite.SetRotation(m_iTileRotation[xPos, yPos]);
    pSprite.Update();

    return pSprite;
  }
  public void SetTileTypeChances()
  {
    this.m_iTypeChance[TILE_TYPE_CROSS]         = 10;
    this.m_iTypeChance[TILE_TYPE_CROSS_SPEED]   = 5;
    this.m_iTypeChance[TILE_TYPE_STRAIGHT]      = 25;
    this.m_iTypeChance[TILE_TYPE_STRAIGHT_SPEED] = 10;
    this.m_iTypeChance[TILE_TYPE_TURN]          = 40;
    this.m_iTypeChance[TILE_TYPE_TURN_SPEED]    = 10;
  }
  public int ChooseTileType()
  {
    int iTile = -1;

    while (iTile < 0)
    {
      PhantomArrayList<int> TileArray = new PhantomArrayList<int>();
      TileArray.Clear();

      for (int i = 0; i < TILE_TYPE_COUNT; ++i)
      {
        // Once a type's count passes weight / 1.21, its weight drops by a quarter (integer
        // division) on every later pick. A turn weight of 40 falls to 30 when its count reaches
        // 34, and since 34 still exceeds 30 / 1.21, it drops to 23 on the next pick.
        if (m_iTypeCount[i] > m_iTypeChance[i] / 1.21f)
        {
          m_iTypeChance[i] -= m_iTypeChance[i] / 4;
        }

        // Each type appears in the pool as many times as its weight, so its share of the pool
        // equals its chance.
        for (int chanceAdder = 0; chanceAdder < m_iTypeChance[i]; ++chanceAdder)
        {
          TileArray.Add(i);
        }
      }
      TileArray.Shuffle();
      // After shuffling, the first entry is a weighted random pick.
      iTile = TileArray[0];
    }
    m_iTypeCount[iTile]++;
    return iTile;
  }
  #endregion
}
