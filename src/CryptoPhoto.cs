/*
 * Runs a photo-hunt game: the player switches among four location backgrounds and clicks to
 * photograph a creature sprite that swims across an area set per location, scoring for a centred
 * shot taken at a good animation frame. A start click grants eight photos; HandleInput spends one
 * on each release that is not on an arrow button and ends the round at zero, saving the best score
 * with PlayerPrefs. UpdateGame spawns a new creature whenever the current one's queued actions are
 * finished, and both location changes and hits clear that queue to force a fresh spawn.
 * iCurrentLocation selects the background, the spawn area and the label text, so those arrays must
 * each keep four entries.
 */
using System;
using UnityEngine;

public class CryptoPhoto : Base2DGame {

   //------------------------------------------------
	// Local Variables
	//------------------------------------------------
   protected bool bShowingStartScreen;
   protected int iHighscore;
   protected int iCurrentLocation;
   /// <summary>
   /// Photos left in the round: set to 8 on start, shown in the GUI text, and the round ends when
   /// it reaches 0.
   /// </summary>
   protected int iRemainingPhotos;
   protected int iCurrentScore;
   /// <summary>
   /// Hit boxes for the left and right arrows; Draw centres the arrow textures on them.
   /// </summary>
   protected PhantomRect[] rChangeLocationButton = new PhantomRect[2];
   /// <summary>
   /// One spawn area per location, indexed by iCurrentLocation; each must overlap the 0 to 1
   /// square, or the sampling loops in UpdateGame never end.
   /// </summary>
   protected PhantomRect[] rPossiblePhotoLocation = new PhantomRect[4];
   
	//------------------------------------------------
	// Graphics Variables
	//------------------------------------------------
	
	//Start Screen
   public Texture2D gfxStartScreen;
   protected PhantomTexture m_pStartScreenTexture;
   protected PhantomSprite m_pHighscoreSprite;
   
   //Backgrounds
   public Texture2D gfxLocation0;
   public Texture2D gfxLocation1;
   public Texture2D gfxLocation2;
   public Texture2D gfxLocation3;
   protected PhantomTexture[] m_pLocationTexture = new PhantomTexture[4];

   //GUI
   public Texture2D gfxGameGUI;
   protected PhantomTexture m_pGameGUITexture;
   
   //GUI Buttons
   public Texture2D gfxArrowButtons;
   protected PhantomSprite m_pLocationLabelSprite;
   protected PhantomTexture[] m_pArrowButtonTexture = new PhantomTexture[2];
   protected PhantomSprite m_pRemainingPhotosSprite;
   
   //Nessie
   public Texture2D gfxDebugBox;
   protected PhantomSprite m_pNessie;
   public Texture2D gfxNessieAnim1;
   public Texture2D gfxNessieAnim2;
   public Texture2D gfxNessieAnim3;
   protected PhantomTileMap[] m_pNessieAnimTilemap = new PhantomTileMap[3];
   
   //Scores
   protected PhantomSprite m_pGameScoreSprite;

   //Debug Box
   protected PhantomTexture m_pDebugBox;
	
	//------------------------------------------------
	// Constructors/Destructors
	//------------------------------------------------
	public CryptoPhoto()
	{
	}
	
	//------------------------------------------------
	// Init Functions
	//------------------------------------------------
	
	//Runs all Init functions
	public override void Init()
	{
		// InitGameVariables must come before InitGraphics, which writes the loaded highscore into
		// its text sprite.
		InitGameVariables();
		InitCoords();
		InitGraphics();
		InitSounds();
	}
	
	//Initilize all game variables
	public override void InitGameVariables()
	{
		base.InitGameVariables();
		
      bShowingStartScreen = true;
      // Without a saved Highscore key the best score starts at 0.
      if(PlayerPrefs.HasKey("Highscore"))
      {
         iHighscore = PlayerPrefs.GetInt("Highscore");
      }
      else
      {
         iHighscore = 0;
      }
	}
	
	//Initilize coordinate variables
	public void InitCoords()
	{
	   rChangeLocationButton[0] = new PhantomRect(0.14f, 0.86f, 0.025f, 0.044444446f);
	   rChangeLocationButton[1] = new PhantomRect(0.39f, 0.86f, 0.025f, 0.044444446f);
	   
	   rPossiblePhotoLocation[0] = new PhantomRect(0.1f, 0.42f, 0.8f, 0.45833334f);
	   rPossiblePhotoLocation[1] = new PhantomRect(0.1f, 0.46f, 0.8f, 0.44444445f);
	   rPossiblePhotoLocation[2] = new PhantomRect(0.34f, 0.456f, 0.53515625f, 0.21527778f);
	   rPossiblePhotoLocation[3] = new PhantomRect(0.1f, 0.48f, 0.8f, 0.41666666f);
	}
	
	//Initilize all graphics
	public override void InitGraphics()
	{
		base.InitGraphics();
		
      //Start Screen
      m_pStartScreenTexture = new PhantomTexture(gfxStartScreen, 0.8f, 1.0666667f);

      //Highscore Text
      m_pHighscoreSprite = new PhantomSprite(string.Empty, m_pFontArial);

      //Background Setups
      m_pHighscoreSprite.SetMidPosition(0.82f, 0.07f);
      m_pHighscoreSprite.SetText(iHighscore.ToString());
		m_pLocationTexture[0] = new PhantomTexture(gfxLocation0, 0.8f, 1.0666667f);
		m_pLocationTexture[1] = new PhantomTexture(gfxLocation1, 0.8f, 1.0666667f);
		m_pLocationTexture[2] = new PhantomTexture(gfxLocation2, 0.8f, 1.0666667f);
		m_pLocationTexture[3] = new PhantomTexture(gfxLocation3, 0.8f, 1.0666667f);
		
		//Game GUI
		m_pGameGUITexture = new PhantomTexture(gfxGameGUI, 0.8f, 0.17777778f);
		m_pRemainingPhotosSprite = new PhantomSprite(string.Empty, m_pFontArial);
		m_pRemainingPhotosSprite.SetMidPosition(0.584f, 0.96f);
		
		//Arrow Buttons
		m_pArrowButtonTexture[0] = new PhantomTexture(gfxArrowButtons, 0.025f, 0.044444446f, new PhantomRect(0.0f, 0.0f, 0.5f, 1.0f));
		m_pArrowButtonTexture[1] = new PhantomTexture(gfxArrowButtons, 0.025f, 0.044444446f, new PhantomRect(0.5f, 0.0f, 0.5f, 1.0f));
		
		//Location Label
		m_pLocationLabelSprite = new PhantomSprite(string.Empty, m_pFontArial);
		m_pLocationLabelSprite.SetMidPosition(0.274f, 0.89f);
		
		//Game Score Sprite
		m_pGameScoreSprite = new PhantomSprite(string.Empty, m_pFontArial);
		m_pGameScoreSprite.SetMidPosition(0.72f, 0.96f);
		m_pGameScoreSprite.SetScale(1.5f);
		
		//Set up Tile Map Textures
		m_pNessieAnimTilemap[0] = new PhantomTileMap(gfxNessieAnim1, 50f/1000f, 80f/900f, 64f, 64f, 16, 1, 0, 1024f, 64f);
		m_pNessieAnimTilemap[1] = new PhantomTileMap(gfxNessieAnim2, 50f/1000f, 80f/900f, 64f, 64f, 16, 1, 0, 1024f, 64f);
		m_pNessieAnimTilemap[2] = new PhantomTileMap(gfxNessieAnim3, 50f/1000f, 80f/900f, 64f, 64f, 16, 1, 0, 1024f, 64f);
		
		// The 16 passed to each tilemap matches the tile range 0 to 15 animated in UpdateGame, and
		// the 50f/1000f by 80f/900f size equals the 0.05 by 0.08888889 hit box in HandleInput; the
		// sprite is created here so the first start click has one to clear.
		m_pNessie = new PhantomSprite(m_pNessieAnimTilemap[0]);
      
      m_pDebugBox = new PhantomTexture(gfxDebugBox);

	}
	
	//Initilize all sounds
	public override void InitSounds()
	{
		base.InitSounds();
	}
	
	//------------------------------------------------
	// Game Loop functions
	//------------------------------------------------

	//Main game loop functions
	public override void UpdateGame()
	{
      if(!bShowingStartScreen)
      {
         // A finished queue means the creature swam off, was photographed or the location changed;
         // a new one gets a random strip of the three and a start delay of 0 to 9999 ms, since the
         // int overload of Random.Range excludes 10000.
         if(m_pNessie.ActionsComplete())
         {
            float fNextAddTime = PhantomUtil.PhantomGetTimeMS() + UnityEngine.Random.Range(0, 10000);
            
            m_pNessie = new PhantomSprite(m_pNessieAnimTilemap[UnityEngine.Random.Range(0, 3)]);
            // Kept hidden until its queued fade-in begins, and HandleInput only counts hits while
            // the fade level is above 0.
            m_pNessie.SetFadeLevel(0.0f);
            
            //Get starting Position
            float fStartX = UnityEngine.Random.Range(0.0f, 1.0f);
            float fStartY = UnityEngine.Random.Range(0.0f, 1.0f);
            // Rejection sampling: points are drawn in the unit square until one lands inside the
            // current location's area; the end point below is chosen the same way.
            while(!rPossiblePhotoLocation[iCurrentLocation].Contains(new PhantomPoint(fStartX, fStartY)))
            {
               fStartX = UnityEngine.Random.Range(0.0f, 1.0f);
               fStartY = UnityEngine.Random.Range(0.0f, 1.0f);
            }
            PhantomPoint pStartPosition = new PhantomPoint(fStartX, fStartY);
            m_pNessie.SetMidPosition(pStartPosition);
            
            //Get ending position
            float fEndX = UnityEngine.Random.Range(0.0f, 1.0f);
            float fEndY = UnityEngine.Random.Range(0.0f, 1.0f);
            while(!rPossiblePhotoLocation[iCurrentLocation].Contains(new PhantomPoint(fEndX, fEndY)))
            {
               fEndX = UnityEngine.Random.Range(0.0f, 1.0f);
               fEndY = UnityEngine.Random.Range(0.0f, 1.0f);
            }
            PhantomPoint pEndPosition = new PhantomPoint(fEndX, fEndY);
            
            //Check to see if should flip
            m_pNessie.SetHorizontalFlip(fEndX < fStartX);
            m_pNessie.SetCurrentTile(0);
            // All actions share the delayed start: the sprite, mirrored if it travels leftwards,
            // fades in over 25 ms, moves for 2000 ms while tiles 0 to 15 animate, fades out from
            // 1950 ms so it is hidden by 1975 ms, and a 2250 ms dummy action keeps the queue open
            // beyond that, so the next spawn waits.
            m_pNessie.QueueFade(fNextAddTime, 0.0f, 1.0f, 25);
            m_pNessie.QueueMove(fNextAddTime, pStartPosition, pEndPosition, 2000);
            m_pNessie.QueueTileMapAnimation(fNextAddTime, 0, 15, 8f);
            m_pNessie.QueueFade(fNextAddTime + 1950, 1.0f, 0.0f, 25);
            m_pNessie.QueueDummyAction(fNextAddTime, 2000+250);
         }
      }
      
		//Draw all the graphics
		Draw();
	}
	
	//Draw game components
	public override void Draw()
	{
      //Start Screen
      if(bShowingStartScreen)
      {
         DrawStartScreen();
		   return;
      }
      
		//Background
      m_pLocationTexture[iCurrentLocation].DrawMid(0.5f, 0.5f);
      
      // Draws the debug texture over the current spawn area, on top of the background.
      m_pDebugBox.Draw(rPossiblePhotoLocation[iCurrentLocation]);
      
      m_pNessie.Update();
      m_pNessie.Draw();
      
      m_pGameScoreSprite.SetText("SCORE: "+iCurrentScore.ToString());
      m_pGameScoreSprite.Update();
      m_pGameScoreSprite.Draw();
      
      //GUI
		m_pGameGUITexture.DrawMid(0.5f, 0.9111f);

      // The label shows the location counted from 1; any value outside 0 to 3 would leave the
      // previous text in place.
      switch(iCurrentLocation)
      {
         case 0:
            m_pLocationLabelSprite.SetText("Location 1");
            break;
         case 1:
            m_pLocationLabelSprite.SetText("Location 2");
            break;
         case 2:
            m_pLocationLabelSprite.SetText("Location 3");
            break;
         case 3:
            m_pLocationLabelSprite.SetText("Location 4");
            break;
      }
      m_pLocationLabelSprite.Update();
      m_pLocationLabelSprite.Draw();
      
      m_pArrowButtonTexture[0].DrawMid(rChangeLocationButton[0].Center());
      m_pArrowButtonTexture[1].DrawMid(rChangeLocationButton[1].Center());
      
      m_pRemainingPhotosSprite.Update();
      m_pRemainingPhotosSprite.Draw();
	}
	
	///Handle all input
	public override void HandleInput()
	{
      base.HandleInput();
      PhantomPoint pCursorPos = PhantomUtil.GetCurrentMouseCoord();

      if(bShowingStartScreen)
      {
   	   // Start a round: location 0, eight photos, score 0, and the old creature is cleared and
   	   // hidden so UpdateGame spawns a fresh one.
   	   if (Input.GetMouseButtonUp(0))
	      {
		      bShowingStartScreen = false;
            iCurrentLocation = 0;
            iRemainingPhotos = 8;
            iCurrentScore = 0;
            m_pNessie.ClearActionsQueue();
            m_pNessie.SetFadeLevel(0.0f);
            m_pRemainingPhotosSprite.SetText(iRemainingPhotos.ToString());
	      }
      }
      else
      {
         bool bChangeLocation = false;
   	   // Wrapping keeps the index in 0 to 3: left from 0 gives 3, and right from 3 gives 0.
   	   if (rChangeLocationButton[0].Contains(pCursorPos) && Input.GetMouseButtonUp(0))
	      {
            iCurrentLocation--;
            if(iCurrentLocation < 0)
            {
               iCurrentLocation = 3;
            }
            bChangeLocation = true;
	      }
         if(rChangeLocationButton[1].Contains(pCursorPos) && Input.GetMouseButtonUp(0))
   	   {
            iCurrentLocation++;
            if(iCurrentLocation > 3)
            {
               iCurrentLocation = 0;
            }
            bChangeLocation = true;
	      }
	      
	      //if location changed
	      if(bChangeLocation)
	      {
            // Clearing the queue and hiding the creature makes UpdateGame spawn a new one in the
            // new area on its next frame; an arrow click spends no photo.
            m_pNessie.ClearActionsQueue();
            m_pNessie.SetFadeLevel(0.0f);
         }
         else
         {
            //Take picture
            if (Input.GetMouseButtonUp(0))
   	      {
   	         // Every other release spends a photo, hit or miss.
   	         iRemainingPhotos--;
   	         int iNewScore = 0;
   	         
   	         // The hit box is centred on the creature and sized like its tiles; a hit also needs
   	         // the creature at least partly faded in.
   	         PhantomRect rNessieRect = PhantomUtil.CreateRectFromCenterCoord(m_pNessie.GetMidPosition().x, m_pNessie.GetMidPosition().y, 0.05f, 0.08888889f);
   	         
   	         //Check if Hit
   	         if(rNessieRect.Contains(pCursorPos) && m_pNessie.GetFadeLevel() > 0)
   	         {
   	            iNewScore += 25;
   	            
   	            // Absolute offsets from the creature's centre; the 0.025 and 0.044 below are about
   	            // half the box width and height, so these terms shrink toward zero near the edges.
   	            float fDistanceFromCenter = pCursorPos.x - m_pNessie.GetMidPosition().x;
   	            float fDistanceFromMiddle = pCursorPos.y - m_pNessie.GetMidPosition().y;
   	            
   	            if(fDistanceFromCenter < 0)
   	               fDistanceFromCenter *= -1;
   	            if(fDistanceFromMiddle < 0)
   	               fDistanceFromMiddle *= -1;
   	            
   	            // Worked example: offsets of 0.005 and 0.01 on tile 7 give 25 + 200 + 340 + 1000 =
   	            // 1565; the int casts truncate toward zero.
   	            iNewScore += (int)((0.025-fDistanceFromCenter)*10000);
   	            iNewScore += (int)((0.044-fDistanceFromMiddle)*10000);
   	            
   	            //Tile Points
   	            switch(m_pNessie.GetCurrentTile())
   	            {
   	               // The tile bonus peaks at 1000 for tiles 5 to 9 and tapers toward both ends of
   	               // the animation, down to 50 on tile 15.
   	               case 0:
                     iNewScore += 100;
                     break;
   	               case 1:
                     iNewScore += 200;
                     break;
   	               case 2:
                     iNewScore += 300;
                     break;
   	               case 3:
                     iNewScore += 400;
                     break;
   	               case 4:
                     iNewScore += 500;
                     break;
   	               case 5:
                     iNewScore += 1000;
                     break;
   	               case 6:
                     iNewScore += 1000;
                     break;
   	               case 7:
                     iNewScore += 1000;
                     break;
   	               case 8:
                     iNewScore += 1000;
                     break;
   	               case 9:
                     iNewScore += 1000;
                     break;
   	               case 10:
                     iNewScore += 500;
                     break;
   	               case 11:
                     iNewScore += 400;
                     break;
   	               case 12:
                     iNewScore += 300;
                     break;
   	               case 13:
                     iNewScore += 200;
                     break;
   	               case 14:
                     iNewScore += 100;
                     break;
   	               case 15:
                     iNewScore += 50;
                     break;
						}
						
						//Effect score and delete nessie
						iCurrentScore += iNewScore;
						// Clearing and hiding after a hit keeps the same creature from being
						// scored twice and triggers the next spawn.
						m_pNessie.ClearActionsQueue();
						m_pNessie.SetFadeLevel(0.0f);
					}
      
					//Update Remaining Photos Sprite
					m_pRemainingPhotosSprite.SetText(iRemainingPhotos.ToString());
					
					//If removing photo makes it end the game
					if(iRemainingPhotos == 0)
					{
						// Zero photos sends play back to the start screen; the best score is
						// raised if beaten, written to PlayerPrefs at every round end, and shown
						// on the start screen.
						bShowingStartScreen = true;
						if(iCurrentScore > iHighscore)
						{
							iHighscore = iCurrentScore;
						}
						
						//Save High Score
						PlayerPrefs.SetInt("Highscore", iHighscore);
						m_pHighscoreSprite.SetText(iHighscore.ToString());
					}
				}
			}
		}
	}
	
	//------------------------------------------------
	// Helper Functions
	//------------------------------------------------
	
   //Draw Start Screen Image
	public void DrawStartScreen()
	{
		// Besides the start image, the start screen shows the saved best score near its top-right.
		m_pStartScreenTexture.DrawMid(0.5f, 0.5f);
		
		//Updates and draws the highscore
		m_pHighscoreSprite.Update();
		m_pHighscoreSprite.Draw();	
	}
}
