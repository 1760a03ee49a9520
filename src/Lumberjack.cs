/*
 * Runs a two-player tree-chopping race through a start screen, a 30-second round and a result
 * popup, switched by two flags. HandleInput moves between screens on mouse release. During a round
 * it turns alternating key releases into chops that lower each player's tree health. At zero
 * health that player's count rises and a fly-away animation is queued on the tree sprite.
 * UpdateGame counts the timer down through queued text changes on the timer sprite, opens the
 * popup at zero, and then calls Draw, which renders the scene and picks the popup by comparing
 * counts.
 */
using UnityEngine;

public class Lumberjack : Base2DGame
{
		
	public Texture2D gfxStartScreen;
	public Texture2D gfxBackground;
	public Texture2D gfxGameGUI;
	public Texture2D gfxTimerBackground;
	public Texture2D gfxTree;
	public Texture2D gfxTreeTrunk;
	public Texture2D gfxPlayer1Anim;
	public Texture2D gfxPlayer2Anim;
	public Texture2D gfxResultScreens;
	
	/// <summary>
	/// Pose values for each player. They also index the two-frame player texture arrays, so a chop
	/// flips which frame is drawn.
	/// </summary>
	protected const int LEFT_STATE = 0;
	protected const int RIGHT_STATE = 1;
	
	protected bool bShowingStartScreen;
	protected bool bShowingWinPopup;
	
	/// <summary>
	/// Default to 0, which is LEFT_STATE, so player 1's first valid chop is D and player 2's is
	/// RightArrow. The round-start code does not reset them.
	/// </summary>
	protected int iPlayer1State;
	protected int iPlayer2State;
	protected int iPlayer1TreeCount;
	protected int iPlayer2TreeCount;
	/// <summary>
	/// Chops left before the current tree falls: 25 at round start and again after each felled
	/// tree.
	/// </summary>
	protected int iPlayer1TreeHealth;
	protected int iPlayer2TreeHealth;
	/// <summary>
	/// Whole seconds left in the round; the timer sprite shows one less than this while its next
	/// change is pending.
	/// </summary>
	protected int iGameTimer;
	
	protected PhantomTexture m_pStartScreenTexture;
	protected PhantomTexture m_pBackgroundTexture;
	protected PhantomTexture m_pGameGUITexture;
	protected PhantomTexture m_pTimerBackgroundTexture;
	protected PhantomTexture m_pTreeTrunkTexture;
	protected PhantomTexture m_pTree1Texture;
	protected PhantomTexture m_pTree2Texture;
	/// <summary>
	/// Index 0 belongs to player 1 (left tree) and index 1 to player 2 (right tree), matching the
	/// counter sprites.
	/// </summary>
	protected PhantomSprite[] m_pTreeSprite = new PhantomSprite[2];
	protected PhantomTexture[] m_pPlayer1Texture = new PhantomTexture[2];
	protected PhantomTexture[] m_pPlayer2Texture = new PhantomTexture[2];
	protected PhantomSprite[] m_pTreeCounterSprite = new PhantomSprite[2];
	protected PhantomSprite m_pGameTimerSprite;
	/// <summary>
	/// Per Draw, frame 0 is shown when player 1 leads, frame 1 when player 2 leads, and frame 2 on
	/// a tie.
	/// </summary>
	protected PhantomTexture[] m_pResultsPopup = new PhantomTexture[3];
	
    public override void Init() {
		InitGameVariables();
		InitCoords();
		InitGraphics();
		InitSounds();
	}

	public override void InitGameVariables() {
		base.InitGameVariables();
		bShowingStartScreen = true;
		bShowingWinPopup = false;
	}
	
	public void InitCoords() {
	
	}
	
	public override void InitGraphics() {
		base.InitGraphics();
		m_pStartScreenTexture = new PhantomTexture(gfxStartScreen, 0.8f, 1.0666667f);
		m_pBackgroundTexture = new PhantomTexture(gfxBackground, 0.8f, 1.0666667f);
		m_pGameGUITexture = new PhantomTexture(gfxGameGUI, 0.8f, 0.17777778f);
		m_pTimerBackgroundTexture = new PhantomTexture(gfxTimerBackground, 0.1f, 0.17777778f);
		m_pTreeTrunkTexture = new PhantomTexture(gfxTreeTrunk, 0.1f, 0.17777778f);
		m_pTree1Texture = new PhantomTexture(gfxTree, 0.2f, 0.7111111f);
		m_pTree2Texture = new PhantomTexture(gfxTree, 0.2f, 0.7111111f);
		
		m_pTreeSprite[0] = new PhantomSprite(m_pTree1Texture);
		m_pTreeSprite[1] = new PhantomSprite(m_pTree2Texture);
		m_pTreeSprite[0].SetMidPosition(0.2f, 0.4f);
		m_pTreeSprite[1].SetMidPosition(0.8f, 0.4f);
	
		// The rect picks the left half of the animation sheet for LEFT_STATE and the right half
		// for RIGHT_STATE.
		m_pPlayer1Texture[LEFT_STATE] = new PhantomTexture(gfxPlayer1Anim, 0.4f, 0.7111111f, new PhantomRect(0.0f,0.0f,0.5f,1.0f));
		m_pPlayer1Texture[RIGHT_STATE] = new PhantomTexture(gfxPlayer1Anim, 0.4f, 0.7111111f, new PhantomRect(0.5f,0.0f,0.5f,1.0f));
		
		m_pPlayer2Texture[LEFT_STATE] = new PhantomTexture(gfxPlayer2Anim, 0.4f, 0.7111111f, new PhantomRect(0.0f,0.0f,0.5f,1.0f));
		m_pPlayer2Texture[RIGHT_STATE] = new PhantomTexture(gfxPlayer2Anim, 0.4f, 0.7111111f, new PhantomRect(0.5f,0.0f,0.5f,1.0f));
		
		m_pTreeCounterSprite[0] = new PhantomSprite("0", m_pFontArial);
		m_pTreeCounterSprite[1] = new PhantomSprite("0", m_pFontArial);
		
		m_pTreeCounterSprite[0].SetTextColor(new PhantomColor(0,0,0,1));
		m_pTreeCounterSprite[1].SetTextColor(new PhantomColor(0,0,0,1));
	
		m_pTreeCounterSprite[0].SetMidPosition(0.445f, 0.91f);
		m_pTreeCounterSprite[1].SetMidPosition(0.555f, 0.91f);
		
		m_pTreeCounterSprite[0].SetScale(1.5f);
		m_pTreeCounterSprite[1].SetScale(1.5f);
		
		m_pGameTimerSprite = new PhantomSprite("30", m_pFontArial);
	
		m_pGameTimerSprite.SetTextColor(new PhantomColor(0,0,0,1));
		m_pGameTimerSprite.SetScale(2);
		
		m_pGameTimerSprite.SetMidPosition(0.5f, 0.78f);
		
		// Each popup frame is a quarter-height strip of the result sheet, starting at 0, 0.25 and
		// 0.5 down.
		m_pResultsPopup[0] = new PhantomTexture(gfxResultScreens, 0.4f, 0.35555556f, new PhantomRect(0.0f,0.0f,1.0f,0.25f));
		m_pResultsPopup[1] = new PhantomTexture(gfxResultScreens, 0.4f, 0.35555556f, new PhantomRect(0.0f,0.25f,1.0f,0.25f));
		m_pResultsPopup[2] = new PhantomTexture(gfxResultScreens, 0.4f, 0.35555556f, new PhantomRect(0.0f,0.5f,1.0f,0.25f));
		
		
	}

	public override void InitSounds() {
		base.InitSounds();
	}

    public override void UpdateGame() {
		
		// Once the queued text change finishes, the counter drops and the next change is queued a
		// second ahead. From a start of 30 showing "30" with "29" queued, the count reaches 1
		// while queueing "0". When "0" lands, it becomes 0 and the popup opens, about 30 seconds
		// in.
		if(!bShowingStartScreen && !bShowingWinPopup) {
			if(m_pGameTimerSprite.ActionsComplete() == true) {
				iGameTimer--;
				if(iGameTimer > 0) {
					m_pGameTimerSprite.QueueChangeText(PhantomUtil.PhantomGetTimeMS() + 1000, (iGameTimer - 1) + "");
				} else {
					iGameTimer = 0;
					// Setting the popup flag makes the outer check fail, so the countdown stops
					// here.
					bShowingWinPopup = true;
				}
			}
		}
		
		// Draw runs on every update, whichever screen is active.
		Draw();
	}

    public override void Draw() {
			// The start screen replaces the whole scene, so nothing else is drawn behind it.
			if(bShowingStartScreen) {
				DrawStartScreen();
				return;
			}
			m_pBackgroundTexture.DrawMid(0.5f,0.5f, null);
			
			m_pTreeTrunkTexture.DrawMid(0.2f,0.81f, null);
			m_pTreeTrunkTexture.DrawMid(0.8f,0.81f, null);
			
			m_pPlayer1Texture[iPlayer1State].DrawMid(0.25f, 0.58f, null);
			m_pPlayer2Texture[iPlayer2State].DrawMid(0.74f, 0.58f, null);
			
			m_pTreeSprite[0].Update();
			m_pTreeSprite[1].Update();
			
			m_pTreeSprite[0].Draw();
			m_pTreeSprite[1].Draw();
			
			m_pTimerBackgroundTexture.DrawMid(0.5f,0.75f, null);
			
			m_pGameTimerSprite.Update();
			m_pGameTimerSprite.Draw();
			
			m_pGameGUITexture.DrawMid(0.5f, 0.91f, null);
			
			// Counter text is rebuilt from the counts each frame, so the counts are the only
			// source of truth.
			m_pTreeCounterSprite[0].SetText(iPlayer1TreeCount + "");
			m_pTreeCounterSprite[0].Update();
			m_pTreeCounterSprite[0].Draw();
			
			m_pTreeCounterSprite[1].SetText(iPlayer2TreeCount + "");
			m_pTreeCounterSprite[1].Update();
			m_pTreeCounterSprite[1].Draw();
			
			if(bShowingWinPopup) {
				// The three comparisons exclude each other, so exactly one frame is drawn; for
				// example, 3 against 3 shows the tie frame.
				if(iPlayer1TreeCount > iPlayer2TreeCount) {
					m_pResultsPopup[0].DrawMid(0.5f, 0.45f, null);
				}
				if(iPlayer2TreeCount > iPlayer1TreeCount) {
					m_pResultsPopup[1].DrawMid(0.5f, 0.45f, null);
				}
				if(iPlayer2TreeCount == iPlayer1TreeCount) {
					m_pResultsPopup[2].DrawMid(0.5f, 0.45f, null);
				}
			}
			
	}

    public override void HandleInput()
    {
		base.HandleInput();
		
		PhantomPoint pClickCoord = PhantomUtil.GetCurrentMouseCoord();
		
		if(bShowingStartScreen) {
			if(Input.GetMouseButtonUp(0)) {
		
				// A release on the start screen begins a round. It resets health, counts and timer
				// and queues "29" one second out. It also clears leftover tree animations and sets
				// each tree upright at its start position.
				bShowingStartScreen = false;
				bShowingWinPopup = false;
				
				iPlayer1TreeHealth = 25;
				iPlayer2TreeHealth = 25;
				iPlayer1TreeCount = 0;
				iPlayer2TreeCount = 0;
				iGameTimer = 30;
				m_pGameTimerSprite.ClearActionsQueue();
				m_pGameTimerSprite.SetText("30");
				m_pGameTimerSprite.QueueChangeText(PhantomUtil.PhantomGetTimeMS() + 1000, (iGameTimer-1) + "");
				
				m_pTreeSprite[0].ClearActionsQueue();
				m_pTreeSprite[1].ClearActionsQueue();
				m_pTreeSprite[0].SetRotation(0);
				m_pTreeSprite[1].SetRotation(0);
				m_pTreeSprite[0].SetMidPosition(0.195f, 0.394f);
				m_pTreeSprite[1].SetMidPosition(0.798f, 0.394f);
			}
			
			return;
		}
		
		// A release on the popup returns to the start screen; a further release is needed to begin
		// a new round.
		if(bShowingWinPopup == true) {
			if(Input.GetMouseButtonUp(0)) {
				bShowingStartScreen = true;
				bShowingWinPopup = false;
			}
		} else {
			// Player 1 input
			if(m_pTreeSprite[0].ActionsComplete() == true) {
			
				// A only counts from RIGHT_STATE and D only from LEFT_STATE. Repeating one key
				// does nothing, so a tree takes 25 alternating presses.
				if(Input.GetKeyUp(KeyCode.A) == true && iPlayer1State == RIGHT_STATE) {
					iPlayer1State = LEFT_STATE;
					iPlayer1TreeHealth--;
				} else if(Input.GetKeyUp(KeyCode.D) == true && iPlayer1State == LEFT_STATE) {
					iPlayer1State = RIGHT_STATE;
					iPlayer1TreeHealth--;
				}
				
				// The tree arcs over 500 ms from its position to a random x between its start and
				// 0.6, spinning a full turn. At 700, 725 and 750 ms it fades out, moves back to
				// the start, and fades in, ready for the next tree.
				if(iPlayer1TreeHealth <= 0) {
					iPlayer1TreeCount++;
					iPlayer1TreeHealth = 25;
			
					PhantomPoint pStart = m_pTreeSprite[0].GetMidPosition();
					PhantomPoint pEnd = new PhantomPoint(Random.Range(pStart.x,0.6f),1.25f);
					
					m_pTreeSprite[0].QueueSkewedParabola(PhantomUtil.PhantomGetTimeMS(), pStart, pEnd, -0.5f, 500);
					m_pTreeSprite[0].QueueRotation(PhantomUtil.PhantomGetTimeMS(), 500, 0, 360);
					m_pTreeSprite[0].QueueFade(PhantomUtil.PhantomGetTimeMS()+700, 1.0f, 0.0f, 25);
					m_pTreeSprite[0].QueueMove(PhantomUtil.PhantomGetTimeMS()+725, pEnd, pStart, 25);
					m_pTreeSprite[0].QueueFade(PhantomUtil.PhantomGetTimeMS()+750, 0.0f, 1.0f, 25);
				}
			}
			
			// Player 2 input
			if(m_pTreeSprite[1].ActionsComplete() == true) {
			
				// Mirrors player 1 with the arrow keys. The tree lands between its start and 0.4
				// and spins the other way.
				if(Input.GetKeyUp(KeyCode.LeftArrow) == true && iPlayer2State == RIGHT_STATE) {
					iPlayer2State = LEFT_STATE;
					iPlayer2TreeHealth--;
				} else if(Input.GetKeyUp(KeyCode.RightArrow) == true && iPlayer2State == LEFT_STATE) {
					iPlayer2State = RIGHT_STATE;
					iPlayer2TreeHealth--;
				}
				
				if(iPlayer2TreeHealth <= 0) {
					iPlayer2TreeCount++;
					iPlayer2TreeHealth = 25;
			
					PhantomPoint pStart = m_pTreeSprite[1].GetMidPosition();
					PhantomPoint pEnd = new PhantomPoint(Random.Range(pStart.x, 0.4f),1.25f);
					
					m_pTreeSprite[1].QueueSkewedParabola(PhantomUtil.PhantomGetTimeMS(), pStart, pEnd, -0.5f, 500);
					m_pTreeSprite[1].QueueRotation(PhantomUtil.PhantomGetTimeMS(), 500, 0, -360);
					m_pTreeSprite[1].QueueFade(PhantomUtil.PhantomGetTimeMS()+700, 1.0f, 0.0f, 25);
					m_pTreeSprite[1].QueueMove(PhantomUtil.PhantomGetTimeMS()+725, pEnd, pStart, 25);
					m_pTreeSprite[1].QueueFade(PhantomUtil.PhantomGetTimeMS()+750, 0.0f, 1.0f, 25);
				}
			}
		}
	}
	
	/// <summary>
	/// Drawn centred on its own; Draw returns right after, so the game scene stays hidden.
	/// </summary>
	public void DrawStartScreen() {
		m_pStartScreenTexture.DrawMid(0.5f,0.5f, null);
	}
}
