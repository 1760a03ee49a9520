/*
 * Runs a three-cup shuffle game as a small state machine. A click in the result state queues a
 * timed chain of moves on each cup sprite. UpdateGame waits until every cup has finished its
 * queued actions, then allows a choice, and a click on a cup reports a win or loss and lifts all
 * cups to show the ball. The ball is tied to the cup sprite at index 1, so that cup, not its final
 * slot, decides the outcome. Init must run before UpdateGame or HandleInput.
 */
using UnityEngine;

public class CupShuffle : Base2DGame
{
	public Texture2D gfxBackground;
	public Texture2D gfxBall;
	public Texture2D gfxCup;
	
	/// <summary>
	/// States cycle RESULT, SHUFFLE, CHOOSE, then RESULT again; RESULT is also the starting state,
	/// waiting for the first click.
	/// </summary>
	protected const int STATE_RESULT = 0;
	protected const int STATE_SHUFFLE = 1;
	protected const int STATE_CHOOSE = 2;
	
	/// <summary>
	/// Cleared once the cups cover the ball during a shuffle, and set again when choosing begins.
	/// </summary>
	protected bool bDrawBall;
	
	protected int iGameState;
	
	protected PhantomTexture m_pBackgroundTexture;
	protected PhantomTexture m_pBallTexture;
	protected PhantomTexture m_pCupTexture;
	
	/// <summary>
	/// Resting slots for the three cups; y 0.8 is also the row the ball is drawn on, and each
	/// shuffle ends with every cup in a different slot.
	/// </summary>
	protected PhantomPoint[] pCupPosition = new PhantomPoint[3];
	protected PhantomPoint[] pBallPosition = new PhantomPoint[3];
	
	protected PhantomSprite[] m_pCupSprite = new PhantomSprite[3];
	
	protected PhantomSprite m_pMessageSprite;
	
    /// <summary>
    /// InitCoords must precede InitGraphics, because the cup sprites are placed from pCupPosition.
    /// </summary>
    public override void Init() {
		InitGameVariables();
		InitCoords();
		InitGraphics();
		InitSounds();
	}

	public override void InitGameVariables() {
		  base.InitGameVariables();
		  iGameState = STATE_RESULT;
		  bDrawBall = true;
	}
	
	public void InitCoords() {
		pCupPosition[0] = new PhantomPoint(0.3f,0.8f);
		pCupPosition[1] = new PhantomPoint(0.5f,0.8f);
		pCupPosition[2] = new PhantomPoint(0.7f,0.8f);
	}
	
	public override void InitGraphics() {
		base.InitGraphics();
		m_pBackgroundTexture = new PhantomTexture(gfxBackground, 0.8f, 1.0666667f);
		m_pBallTexture = new PhantomTexture(gfxBall, 0.1f, 0.17777778f);
		m_pCupTexture = new PhantomTexture(gfxCup, 0.2f, 0.35555556f);
	
		for(int i=0; i<3; i++) {
			m_pCupSprite[i] = new PhantomSprite(m_pCupTexture);
			// Cups start 0.25 off their slots in y, e.g. cup 0 at (0.3, 0.55) against its slot
			// (0.3, 0.8), the ball's row.
			m_pCupSprite[i].SetMidPosition(pCupPosition[i].x, pCupPosition[i].y - 0.25f);
		}
	
		m_pMessageSprite = new PhantomSprite("Click to Shuffle!", m_pFontArial);
		m_pMessageSprite.SetScale(2.0f);
		m_pMessageSprite.SetTextColor(new PhantomColor(0,0,0,1));
		m_pMessageSprite.SetMidPosition(0.5f, 0.05f);
	}
	
	public override void InitSounds() {
		base.InitSounds();
	}

    public override void UpdateGame() {
		
		if(bDrawBall && iGameState == STATE_SHUFFLE) {
			// Hides the ball once cup 0's first queued move has brought it to y 0.8, the row the
			// ball sits on.
			if(m_pCupSprite[0].GetMidPosition().y == 0.8f) {
				bDrawBall = false;
			}
		}

		if(iGameState == STATE_SHUFFLE) {
			int i = 0;
			bool bDone = true;
			// The shuffle counts as finished only when all three cups have emptied their action
			// queues.
			for(i=0;i<3;i++) {				
				if(!m_pCupSprite[i].ActionsComplete()) {
					bDone = false;
				}
			}
			if(bDone) {
				iGameState = STATE_CHOOSE;
				bDrawBall = true;
				m_pMessageSprite.SetText("Click the correct cup!");
			}
		}
		Draw();
	}

    public override void Draw() {
			m_pBackgroundTexture.DrawMid(0.5f,0.5f, null);
			
			if(bDrawBall) {
				// The ball's x follows cup index 1 every frame; it is drawn before the cups, so a
				// cup resting at y 0.8 is painted over it.
				m_pBallTexture.DrawMid(m_pCupSprite[1].GetMidPosition().x, 0.8f, null);
			}
			
			// Update advances each sprite's queued moves before it is drawn.
			m_pCupSprite[0].Update();
			m_pCupSprite[0].Draw();
			m_pCupSprite[1].Update();
			m_pCupSprite[1].Draw();
			m_pCupSprite[2].Update();
			m_pCupSprite[2].Draw();
			
			m_pMessageSprite.Update();
			m_pMessageSprite.Draw();
	}

    public override void HandleInput()
    {
		base.HandleInput();
		
		PhantomPoint pClickCoord = PhantomUtil.GetCurrentMouseCoord();
		
		if(iGameState == STATE_RESULT && Input.GetMouseButtonUp(0)) {
			// Blocks a new shuffle until the message's queued text change, set 1500 ms after a
			// result, has run.
			if(m_pMessageSprite.ActionsComplete() == true) {
				m_pMessageSprite.SetText("Shuffling...");
				iGameState = STATE_SHUFFLE;
				
				// Tracks slots already claimed, so the three cups end in three distinct slots.
				bool[] bInUse = new bool[3];
				
				int i;
				for(i=0;i<3;i++) {
					
					// Every cup's timeline is built from the current time, so all three move in
					// step: 11 moves of 500 ms, ending about 5500 ms later.
					float fBaseTime = PhantomUtil.PhantomGetTimeMS();
					PhantomPoint pStart, pEnd;
					
					// Slide up
					pStart = m_pCupSprite[i].GetMidPosition();
					pEnd = new PhantomPoint(pStart.x, 0.8f);
					
					m_pCupSprite[i].QueueMove(fBaseTime, new PhantomPoint(pStart.x, 0.8f), 500);
					int iRandNum = Random.Range(0,3);
					
					// Redraws until a free slot comes up; the third cup keeps retrying until it
					// hits the one slot left.
					while(bInUse[iRandNum] == true) {
						iRandNum = Random.Range(0,3);
					}
					
					bInUse[iRandNum] = true;
					
					// Make a bunch of random movements
					fBaseTime = fBaseTime + 500;
					pStart = pEnd;
					// Random x between 0.25 and 0.75 while y stays 0.8, so the cups cross each
					// other on the ball's row.
					pEnd = new PhantomPoint(Random.Range(0.25f,0.75f), 0.8f);
					m_pCupSprite[i].QueueMove(fBaseTime, pStart, pEnd, 500);
					
					fBaseTime = fBaseTime + 500;
					pStart = pEnd;
					pEnd = new PhantomPoint(Random.Range(0.25f,0.75f), 0.8f);
					m_pCupSprite[i].QueueMove(fBaseTime, pStart, pEnd, 500);
					
					fBaseTime = fBaseTime + 500;
					pStart = pEnd;
					pEnd = new PhantomPoint(Random.Range(0.25f,0.75f), 0.8f);
					m_pCupSprite[i].QueueMove(fBaseTime, pStart, pEnd, 500);
					
					fBaseTime = fBaseTime + 500;
					pStart = pEnd;
					pEnd = new PhantomPoint(Random.Range(0.25f,0.75f), 0.8f);
					m_pCupSprite[i].QueueMove(fBaseTime, pStart, pEnd, 500);
					
					fBaseTime = fBaseTime + 500;
					pStart = pEnd;
					pEnd = new PhantomPoint(Random.Range(0.25f,0.75f), 0.8f);
					m_pCupSprite[i].QueueMove(fBaseTime, pStart, pEnd, 500);
					
					fBaseTime = fBaseTime + 500;
					pStart = pEnd;
					pEnd = new PhantomPoint(Random.Range(0.25f,0.75f), 0.8f);
					m_pCupSprite[i].QueueMove(fBaseTime, pStart, pEnd, 500);
					
					fBaseTime = fBaseTime + 500;
					pStart = pEnd;
					pEnd = new PhantomPoint(Random.Range(0.25f,0.75f), 0.8f);
					m_pCupSprite[i].QueueMove(fBaseTime, pStart, pEnd, 500);
					
					fBaseTime = fBaseTime + 500;
					pStart = pEnd;
					pEnd = new PhantomPoint(Random.Range(0.25f,0.75f), 0.8f);
					m_pCupSprite[i].QueueMove(fBaseTime, pStart, pEnd, 500);
					
					fBaseTime = fBaseTime + 500;
					pStart = pEnd;
					pEnd = new PhantomPoint(Random.Range(0.25f,0.75f), 0.8f);
					m_pCupSprite[i].QueueMove(fBaseTime, pStart, pEnd, 500);
					
					fBaseTime = fBaseTime + 500;
					pStart = pEnd;
					
					// Back down
					m_pCupSprite[i].QueueMove(fBaseTime, pStart, pCupPosition[iRandNum], 500);
					
				}
			} 
		} else if(iGameState == STATE_CHOOSE) {
			if(Input.GetMouseButtonUp(0)) {
				int i = 0;
				for(i=0;i<3;i++) {
					
					// The hit box is centred on the cup's current position, so it follows wherever
					// the shuffle left the cup.
					PhantomRect pCurrentRect = PhantomUtil.CreateRectFromCenterCoord(m_pCupSprite[i].GetMidPosition().x,
					 m_pCupSprite[i].GetMidPosition().y, 0.1953125f, 0.3472222f);
					 
					if(pCurrentRect.Contains(pClickCoord)) {
						// Index 1 is the cup the ball is drawn under, so it is the only winning
						// pick.
						if(i==1) {
							m_pMessageSprite.SetText("You win!");
						} else {
							m_pMessageSprite.SetText("You lose!");
						}
						
						iGameState = STATE_RESULT;					
					}
				}
				
				// Allow a retry
				if(iGameState == STATE_RESULT) {
					for(i=0;i<3;i++) {
						PhantomPoint pStart = m_pCupSprite[i].GetMidPosition();
						PhantomPoint pEnd = new PhantomPoint(pStart.x, pStart.y - 0.25f);
						
						m_pCupSprite[i].QueueMove(PhantomUtil.PhantomGetTimeMS(), pStart, pEnd, 750);
						
						m_pMessageSprite.QueueChangeText(PhantomUtil.PhantomGetTimeMS() + 1500, "Click to try again!");
					}
				}
			}
		}
	}
	
}
