/*
 * Runs a click-the-shapes game: after a start click, shapes appear at random spots at random
 * intervals that shorten as the score rises, each click on one removes it for 5 points, and the
 * round ends once ten shapes are on screen at once. The two PhantomArrayList fields hold the
 * shapes in parallel, so index i in both describes the same shape and every add or remove must
 * touch both. fNextAddTime is both the next spawn time during play and, on the end screen, the
 * time before which clicks are ignored.
 */
using System;
using UnityEngine;

public class ClickEm : Base2DGame {

	//------------------------------------------------
	// Local Variables
	//------------------------------------------------
   protected bool bShowingStartScreen;
   protected bool bShowingEndScreen;
   protected int iPlayerScore;
   /// <summary>
   /// Absolute time in milliseconds, compared with PhantomGetTimeMS.
   /// </summary>
   protected float fNextAddTime;
	
	//------------------------------------------------
	// Graphics Variables
	//------------------------------------------------

   //Start Screen
   public Texture2D gfxStartScreen;
   protected PhantomTexture m_pStartScreenTexture;

   //End Screen
   public Texture2D gfxEndScreen;
   protected PhantomTexture m_pEndScreenTexture;

   //Game Background
	public Texture2D gfxBackground;
	protected PhantomTexture m_pBackgroundTexture;

	//Floating Items
	public Texture2D gfxObjects;
	/// <summary>
	/// Indexed by the values stored in iObjectType, 0 to 3.
	/// </summary>
	protected PhantomTexture[] m_pObjectTexture = new PhantomTexture[4];
	protected PhantomArrayList<int> iObjectType = new PhantomArrayList<int>();
	protected PhantomArrayList<PhantomRect> rObjectRect = new PhantomArrayList<PhantomRect>();

   //Usability Stuff
   protected PhantomSprite m_pScoreSprite;

	//------------------------------------------------
	// Constructors/Destructors
	//------------------------------------------------
	public ClickEm()
	{
	}
	
	//------------------------------------------------
	// Init Functions
	//------------------------------------------------
	
	//Runs all Init functions
	public override void Init()
	{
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
      bShowingEndScreen = false;
      fNextAddTime = PhantomUtil.PhantomGetTimeMS();
	   // Both lists are cleared together so they stay the same length.
	   iObjectType.Clear();
	   rObjectRect.Clear();
	}
	
	//Initilize coordinate variables
	public void InitCoords()
	{
	}
	
	//Initilize all graphics
	public override void InitGraphics()
	{
		// Below, each shape texture takes one quarter-wide strip of the gfxObjects sheet, starting
		// at x 0, 0.25, 0.5 and 0.75, in the order circle, oval, star, triangle.
		base.InitGraphics();
		
      //Start Screen
      m_pStartScreenTexture = new PhantomTexture(gfxStartScreen, 0.8f, 1.0666667f);
      
      //Game Background
		m_pBackgroundTexture = new PhantomTexture(gfxBackground, 0.8f, 1.0666667f);
      
      //End Screen
      m_pEndScreenTexture = new PhantomTexture(gfxEndScreen, 0.4f, 0.35555556f);
      
      //Object Textures
      //Circle
      m_pObjectTexture[0] = new PhantomTexture(gfxObjects, 0.1f, 0.17777778f, new PhantomRect(0f, 0f, 0.25f, 1f));
      //Oval
      m_pObjectTexture[1] = new PhantomTexture(gfxObjects, 0.1f, 0.17777778f, new PhantomRect(0.25f, 0f, 0.25f, 1f));
      //Star
      m_pObjectTexture[2] = new PhantomTexture(gfxObjects, 0.1f, 0.17777778f, new PhantomRect(0.5f, 0f, 0.25f, 1f));
      //Triangle
      m_pObjectTexture[3] = new PhantomTexture(gfxObjects, 0.1f, 0.17777778f, new PhantomRect(0.75f, 0f, 0.25f, 1f));

      //Usability Stuff
      m_pScoreSprite = new PhantomSprite(string.Empty, m_pFontArial);
      // Black text at double scale centred near the top; Draw rewrites the text every frame.
      m_pScoreSprite.SetScale(2.0f);
      m_pScoreSprite.SetTextColor(new PhantomColor(0.0f, 0.0f, 0.0f, 1.0f));
      m_pScoreSprite.SetMidPosition(0.5f, 0.05f);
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
	   //Add to list
      if(!bShowingStartScreen && !bShowingEndScreen && (PhantomUtil.PhantomGetTimeMS() > fNextAddTime))
      {
         AddObject();
         
         // The next gap is random between 250 ms and a ceiling that falls by 1 ms per point but
         // never below 500 ms. Examples: score 0 gives 250 to 1250 ms, score 400 gives 250 to 850
         // ms, and score 750 or more gives 250 to 500 ms.
         float fMinAddTime = 250;
         float fMaxAddTime = 1250-iPlayerScore;
         if(fMaxAddTime < 500)
            fMaxAddTime = 500;
         
         fNextAddTime = PhantomUtil.PhantomGetTimeMS() + UnityEngine.Random.Range(fMinAddTime, fMaxAddTime);
      }
      
      // Ten or more live shapes ends the round, which also stops spawning because the block above
      // needs the end screen off; the new stamp makes the end screen ignore releases for 1500 ms.
      if(iObjectType.Size() >= 10 && !bShowingStartScreen && !bShowingEndScreen)
      {
         bShowingEndScreen = true;
         fNextAddTime = PhantomUtil.PhantomGetTimeMS() + 1500;
      }
      
      //Draw
		Draw();
	}
	
	//Draw game components
	public override void Draw()
	{
      // On the start screen only the start image is drawn.
      if(bShowingStartScreen)
      {
         DrawStartScreen();
		   return;
      }
      
      //Draw background
      m_pBackgroundTexture.DrawMid(0.5f, 0.5f);
      
      //Draw Objects
      for(int i = 0; i < iObjectType.Size(); i++)
      {
         // Each shape is drawn at the centre of its hit rectangle, which has the same 0.1 by
         // 0.17777778 size as the texture, so the clickable area matches what is seen.
         m_pObjectTexture[iObjectType[i]].DrawMid(rObjectRect[i].Center());
      }
      
      //Draw End Screen
      if(bShowingEndScreen)
      {
         // The end panel is drawn over the frozen shapes and under the score text.
         m_pEndScreenTexture.DrawMid(0.5f, 0.5f);
      }
      
      m_pScoreSprite.SetText("SCORE: "+iPlayerScore.ToString());
      m_pScoreSprite.Update();
      m_pScoreSprite.Draw();
	}
	
	///Handle all input
	public override void HandleInput()
	{
      base.HandleInput();
      PhantomPoint pCursorPos = PhantomUtil.GetCurrentMouseCoord();
     
      if(bShowingStartScreen)
      {
	      // A release starts a round: score and both lists reset, and the first shape arrives 500
	      // ms later.
	      if (Input.GetMouseButtonUp(0))
	      {
      	   bShowingStartScreen = false;
            bShowingEndScreen = false;
            fNextAddTime = PhantomUtil.PhantomGetTimeMS()+500;
            iPlayerScore = 0;
            rObjectRect.Clear();
            iObjectType.Clear();
			}
      }
      else if(bShowingEndScreen)
      {
   	   // Releases before the 1500 ms stamp from UpdateGame are ignored; after it, a release
   	   // returns to the start screen, and the old shapes stay in the lists until the next start
   	   // click clears them.
   	   if (Input.GetMouseButtonUp(0) && PhantomUtil.PhantomGetTimeMS() > fNextAddTime)
	      {
		      bShowingStartScreen = true;
            bShowingEndScreen = false;
	      }
	   }
      else
      {
         for(int i = 0; i < iObjectType.Size(); i++)
         {
            // The first shape in list order under the cursor on the press frame is taken;
            // returning right after RemoveAt removes at most one shape per press and stops the
            // loop from running on with shifted indices.
            if(rObjectRect[i].Contains(pCursorPos) && Input.GetMouseButtonDown(0))
            {
               iPlayerScore+=5;
               rObjectRect.RemoveAt(i);
               iObjectType.RemoveAt(i);
               return;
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
		m_pStartScreenTexture.DrawMid(0.5f, 0.5f);
	}
	
	//Add Object to position array
	public void AddObject()
	{
	   // Random.Range with ints excludes the upper bound, so types are 0 to 3, matching the four
	   // textures; the float ranges keep centres within x 0.2 to 0.8 and y 0.1 to 0.9.
	   iObjectType.Add(UnityEngine.Random.Range(0, 4));
	   float fObjectX = UnityEngine.Random.Range(0.2f, 0.8f);
	   float fObjectY = UnityEngine.Random.Range(0.1f, 0.9f);
	   rObjectRect.Add(PhantomUtil.CreateRectFromCenterCoord(fObjectX, fObjectY, 0.1f, 0.17777778f));
	}
}
