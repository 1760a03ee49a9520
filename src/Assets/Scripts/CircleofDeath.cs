/*
 * Runs a configurable drinking card game. The player chooses how many copies of each of twenty
 * card types go into a deck, then turns the shuffled deck over one card at a time. Init creates
 * the state, textures, fonts and sprites. After that, Draw renders the current phase and
 * HandleInput moves it on. The phase is set by three shared flags: start screen, then setup, then
 * play once Start is clicked with a non-empty deck, then back to the start screen when the deck
 * runs out or End Game is clicked. StartAdvancedGame turns the per-type counts into a shuffled
 * list of type indices plus a list of random tilts, and m_iCurrentDeckLocation walks that list. A
 * separate instructions toggle shows rule text for the current card and blocks the play buttons
 * while it is open.
 */
using System;
using UnityEngine;



/// <summary>
/// Draw and HandleInput use the textures, sprites and lists that Init creates, so Init must run
/// before either of them.
/// </summary>
public class CircleofDeath : Base2DGame
{
    /// <summary>
    /// Number of card types. It sizes the count array and the face arrays and bounds every loop
    /// over types. InitGraphics and DrawCardInstructions also handle indices 0 to 19 one by one, so
    /// changing it means changing those too.
    /// </summary>
    protected const int CARD_TYPE_COUNT = 20;

    /// <summary>
    /// bShowingStartScreen stays true only until the next HandleInput call, which goes straight to
    /// setup. bPlayingAdvanced is set when a deck starts and cleared when it ends.
    /// </summary>
    protected bool bShowingStartScreen;
    protected bool bPlayingAdvanced;
    /// <summary>
    /// Position in m_iAdvancedGameDeck and m_fDeckRotation of the face-up card. HandleInput resets
    /// it to 0 as soon as it reaches the total card count, so during play it stays below the deck
    /// size.
    /// </summary>
    protected int m_iCurrentDeckLocation;

    /// <summary>
    /// Read by InitGraphics, so it must be set before Init runs. When true, card face and blank
    /// card textures are built 10% larger; the card back texture keeps the base size either way.
    /// </summary>
    public bool bIsWebBuild;

    /// <summary>
    /// Card type index for each position of the play deck, filled and shuffled by
    /// StartAdvancedGame.
    /// </summary>
    protected PhantomArrayList<int> m_iAdvancedGameDeck;
    /// <summary>
    /// Random tilt for each deck position, used as the rotation when drawing. It is indexed by
    /// position, so shuffling the deck does not move these values.
    /// </summary>
    protected PhantomArrayList<float> m_fDeckRotation;

    /// <summary>
    /// True while the setup screen is active. iCurrentCardSetup is the card type, 0 to
    /// CARD_TYPE_COUNT-1, being edited there.
    /// </summary>
    protected bool bDoingGameSetup;
    protected int iCurrentCardSetup;
    
    /// <summary>
    /// Whether the rule-text overlay is open. While it is true, HandleInput ignores reshuffle, end
    /// and flip clicks, and Draw hides those buttons.
    /// </summary>
    protected bool bShowingCardInstruction;

    /// <summary>
    /// Copies of each card type that the deck will hold, edited in setup. Only InitGameVariables
    /// zeroes it, so the counts carry over into the next game after a deck ends.
    /// </summary>
    protected int[] m_iNumberofCardType = new int[CARD_TYPE_COUNT];

    protected PhantomTexture m_pGameBackgroundTexture;
    protected PhantomSprite m_pDeckTotalTextSprite;
    protected PhantomSprite m_pCardTotalTextSprite;

    protected PhantomTexture m_pCardSetupBarTexture;
    protected PhantomTexture m_pStartButtonTexture;

    protected PhantomTexture m_pAdvancedCardBackTexture;
    /// <summary>
    /// Face textures indexed by card type, the same values stored in m_iAdvancedGameDeck.
    /// </summary>
    protected PhantomTexture[] m_pAdvancedCardTexture = new PhantomTexture[CARD_TYPE_COUNT];
    protected PhantomSprite[] m_pAdvancedCardSprite = new PhantomSprite[CARD_TYPE_COUNT];

    /// <summary>
    /// Card back drawn over the current face during a flip. It starts invisible, and each flip
    /// queues a scale pulse and a fade-out on it.
    /// </summary>
    protected PhantomSprite m_pAdvancedCardBackSprite;
    /// <summary>
    /// Counter of cards left, shown during play in the digit font.
    /// </summary>
    protected PhantomSprite m_pRemainingDeckCountTextSprite;

    /// <summary>
    /// Digit-only font for the counters; m_pGameFont below renders the instruction text.
    /// </summary>
    protected PhantomFont m_pCircleDrunkFont;
    protected PhantomFont m_pGameFont;

    /// <summary>
    /// Hover highlights that HandleInput draws on the setup screen while the cursor is over a
    /// button.
    /// </summary>
    protected PhantomTexture m_pSetupMOIncreaseCount;
    protected PhantomTexture m_pSetupMODecreaseCount;
    protected PhantomTexture m_pSetupMOIncreaseCard;
    protected PhantomTexture m_pSetupMODecreaseCard;

    protected PhantomTexture m_pSetupMOStartButton;

    protected PhantomTexture m_pBlankCardTexture;
    /// <summary>
    /// Five text rows of the instruction overlay: row 0 is the heading and rows 1 to 4 are the
    /// body.
    /// </summary>
    protected PhantomSprite[] m_pCardInstructionTextSprite = new PhantomSprite[5];

    /// <summary>
    /// Four slices of gfxInstructionsButtons. The upper half gives the show button and its hover
    /// image, the lower half the hide button and its hover image.
    /// </summary>
    protected PhantomTexture[] m_pInstructionsButtonsTexture = new PhantomTexture[4];
    /// <summary>
    /// Index 0 is the base button and index 1 the hover image drawn at the same point on top of it.
    /// </summary>
    protected PhantomSprite[] m_pShowInstructionsSprite = new PhantomSprite[2];
    protected PhantomSprite[] m_pHideInstructionsSprite = new PhantomSprite[2];

    /// <summary>
    /// Bubble drawn next to the instructions button while the show button is the visible one.
    /// </summary>
    protected PhantomTexture m_pCardInfoBubble;

    /// <summary>
    /// Index 0 is the normal button and index 1 the hover image drawn over it; the end-game pair
    /// below works the same way.
    /// </summary>
    protected PhantomTexture[] m_pReshuffleDeckTexture = new PhantomTexture[2];
    protected PhantomTexture[] m_pEndGameTexture = new PhantomTexture[2];

    protected PhantomTexture m_pBetaTexture;
    protected PhantomSprite m_pBetaSprite;

    //inspector assets
    public Texture2D gfxGameBackground;
    public Texture2D gfxCardSetupBar;

    /// <summary>
    /// Faces for card types 0 to 19 in order: gfxCardType01 becomes type 0 and gfxCardType20
    /// becomes type 19.
    /// </summary>
    public Texture2D gfxCardType01;
    public Texture2D gfxCardType02;
    public Texture2D gfxCardType03;
    public Texture2D gfxCardType04;
    public Texture2D gfxCardType05;
    public Texture2D gfxCardType06;
    public Texture2D gfxCardType07;
    public Texture2D gfxCardType08;
    public Texture2D gfxCardType09;
    public Texture2D gfxCardType10;
    public Texture2D gfxCardType11;
    public Texture2D gfxCardType12;
    public Texture2D gfxCardType13;
    public Texture2D gfxCardType14;
    public Texture2D gfxCardType15;
    public Texture2D gfxCardType16;
    public Texture2D gfxCardType17;
    public Texture2D gfxCardType18;
    public Texture2D gfxCardType19;
    public Texture2D gfxCardType20;

    public Texture2D gfxBlankCard;
    public Texture2D gfxStartButton;
    public Texture2D gfxAdvancedCardBack;

    public Texture2D gfxCircleofDrunkFont;
    public Texture2D gfxSetupButtonMO;

    public Texture2D gfxInstructionsButtons;
    public Texture2D font_CircleofDrunk;

    public Texture2D gfx_ShuffleDeck;
    public Texture2D gfx_EndGame;
    public Texture2D gfx_CardInfoBubble;

    public Texture2D gfxBetaWatermark;

    public CircleofDeath()
    {
    }

    /// <summary>
    /// Sets up state, then graphics, then sounds; every other method relies on the objects made
    /// here.
    /// </summary>
    public override void Init()
    {
        this.InitGameVariables();
        this.InitGraphics();
        this.InitSounds();
    }

    /// <summary>
    /// Returns to the start screen with every card count at zero and fresh, empty deck lists. The
    /// base version runs first.
    /// </summary>
    public override void InitGameVariables()
    {
        base.InitGameVariables();

        for( int iIterator = 0; iIterator < CARD_TYPE_COUNT; iIterator++ )
            m_iNumberofCardType[ iIterator ] = 0;
        
        bShowingStartScreen = true;

        bPlayingAdvanced = false;
        m_iCurrentDeckLocation = 0;

        bDoingGameSetup = false;
        iCurrentCardSetup = 0;

        bShowingCardInstruction = false;

        // New lists on each reset; StartAdvancedGame clears and refills them when a game begins.
        m_iAdvancedGameDeck = new PhantomArrayList<int>();
        m_fDeckRotation = new PhantomArrayList<float>();
    }

    public override void InitGraphics()
    {
        base.InitGraphics();

        m_pGameBackgroundTexture = new PhantomTexture( gfxGameBackground, 0.8f, 1.0666667f );

        // Base card size. The web build scales both sides by 1.1, so 0.4 by 0.3556 becomes 0.44 by
        // 0.3911.
        float cardWidth = 0.4f;
        float cardHeight = 0.355555555f;

        if( bIsWebBuild )
        {
            cardWidth *= 1.1f;
            cardHeight *= 1.1f;
        }

        // Slot i holds the face for card type i, so a deck entry can index this array directly.
        m_pAdvancedCardTexture[ 0 ] = new PhantomTexture( gfxCardType01, cardWidth, cardHeight );
        m_pAdvancedCardTexture[ 1 ] = new PhantomTexture( gfxCardType02, cardWidth, cardHeight);
        m_pAdvancedCardTexture[ 2 ] = new PhantomTexture( gfxCardType03, cardWidth, cardHeight );
        m_pAdvancedCardTexture[ 3 ] = new PhantomTexture( gfxCardType04, cardWidth, cardHeight );
        m_pAdvancedCardTexture[ 4 ] = new PhantomTexture( gfxCardType05, cardWidth, cardHeight );
        m_pAdvancedCardTexture[ 5 ] = new PhantomTexture( gfxCardType06, cardWidth, cardHeight );
        m_pAdvancedCardTexture[ 6 ] = new PhantomTexture( gfxCardType07, cardWidth, cardHeight );
        m_pAdvancedCardTexture[ 7 ] = new PhantomTexture( gfxCardType08, cardWidth, cardHeight );
        m_pAdvancedCardTexture[ 8 ] = new PhantomTexture( gfxCardType09, cardWidth, cardHeight );
        m_pAdvancedCardTexture[ 9 ] = new PhantomTexture( gfxCardType10, cardWidth, cardHeight );
        m_pAdvancedCardTexture[ 10 ] = new PhantomTexture( gfxCardType11, cardWidth, cardHeight );
        m_pAdvancedCardTexture[ 11 ] = new PhantomTexture( gfxCardType12, cardWidth, cardHeight );
        m_pAdvancedCardTexture[ 12 ] = new PhantomTexture( gfxCardType13, cardWidth, cardHeight );
        m_pAdvancedCardTexture[ 13 ] = new PhantomTexture( gfxCardType14, cardWidth, cardHeight );
        m_pAdvancedCardTexture[ 14 ] = new PhantomTexture( gfxCardType15, cardWidth, cardHeight );
        m_pAdvancedCardTexture[ 15 ] = new PhantomTexture( gfxCardType16, cardWidth, cardHeight );
        m_pAdvancedCardTexture[ 16 ] = new PhantomTexture( gfxCardType17, cardWidth, cardHeight );
        m_pAdvancedCardTexture[ 17 ] = new PhantomTexture( gfxCardType18, cardWidth, cardHeight );
        m_pAdvancedCardTexture[ 18 ] = new PhantomTexture( gfxCardType19, cardWidth, cardHeight );
        m_pAdvancedCardTexture[ 19 ] = new PhantomTexture( gfxCardType20, cardWidth, cardHeight );

        // The back uses the unscaled size on every build. Its sprite starts fully faded at scale
        // 1.12, the resting scale that each flip animation returns to.
        m_pAdvancedCardBackTexture = new PhantomTexture( gfxAdvancedCardBack, 0.4f, 0.355555555f );
        m_pAdvancedCardBackSprite = new PhantomSprite( m_pAdvancedCardBackTexture );
        m_pAdvancedCardBackSprite.SetFadeLevel( 0 );
        m_pAdvancedCardBackSprite.SetScale( 1.12f );

        // Digit font for the setup totals and the remaining-card counter. Only the ten digits are
        // registered, each with width 75.
        m_pCircleDrunkFont = new PhantomFont( gfxCircleofDrunkFont, 75, 75, 10, 1024f, 128.0f );
        m_pCircleDrunkFont.AddCharacter( '0', 75 );
        m_pCircleDrunkFont.AddCharacter( '1', 75 );
        m_pCircleDrunkFont.AddCharacter( '2', 75 );
        m_pCircleDrunkFont.AddCharacter( '3', 75 );
        m_pCircleDrunkFont.AddCharacter( '4', 75 );
        m_pCircleDrunkFont.AddCharacter( '5', 75 );
        m_pCircleDrunkFont.AddCharacter( '6', 75 );
        m_pCircleDrunkFont.AddCharacter( '7', 75 );
        m_pCircleDrunkFont.AddCharacter( '8', 75 );
        m_pCircleDrunkFont.AddCharacter( '9', 75 );
        m_pCircleDrunkFont.SetOverlap( 35, 0 );

        // Glyph rects are fractions of the font texture given as x, y, width, height. Letters a to
        // x sit on the top row at steps of 0.0416; y, z, digits and punctuation fill the bottom
        // row starting at y 0.5. Only lowercase letters are registered.
        m_pGameFont = new PhantomFont( font_CircleofDrunk, 1024f, 64f );
        m_pGameFont.AddCharacter( 'a', new PhantomRect( 0f, 0f, 0.0234f, 0.5f ) );
        m_pGameFont.AddCharacter( 'b', new PhantomRect( 0.0416f, 0f, 0.0234f, 0.5f ) );
        m_pGameFont.AddCharacter( 'c', new PhantomRect( 0.0832f, 0f, 0.0234f, 0.5f ) );
        m_pGameFont.AddCharacter( 'd', new PhantomRect( 0.1248f, 0f, 0.0234f, 0.5f ) );
        m_pGameFont.AddCharacter( 'e', new PhantomRect( 0.1664f, 0f, 0.0218f, 0.5f ) );
        m_pGameFont.AddCharacter( 'f', new PhantomRect( 0.208f, 0f, 0.0214f, 0.5f ) );
        m_pGameFont.AddCharacter( 'g', new PhantomRect( 0.2496f, 0f, 0.0234f, 0.5f ) );
        m_pGameFont.AddCharacter( 'h', new PhantomRect( 0.2912f, 0f, 0.0234f, 0.5f ) );
        m_pGameFont.AddCharacter( 'i', new PhantomRect( 0.3328f, 0f, 0.0214f, 0.5f ) );
        m_pGameFont.AddCharacter( 'j', new PhantomRect( 0.3744f, 0f, 0.0234f, 0.5f ) );
        m_pGameFont.AddCharacter( 'k', new PhantomRect( 0.416f, 0f, 0.0234f, 0.5f ) );
        m_pGameFont.AddCharacter( 'l', new PhantomRect( 0.4576f, 0f, 0.0234f, 0.5f ) );
        m_pGameFont.AddCharacter( 'm', new PhantomRect( 0.4992f, 0f, 0.0264f, 0.5f ) );
        m_pGameFont.AddCharacter( 'n', new PhantomRect( 0.5408f, 0f, 0.0234f, 0.5f ) );
        m_pGameFont.AddCharacter( 'o', new PhantomRect( 0.5824f, 0f, 0.0264f, 0.5f ) );
        m_pGameFont.AddCharacter( 'p', new PhantomRect( 0.624f, 0f, 0.0234f, 0.5f ) );
        m_pGameFont.AddCharacter( 'q', new PhantomRect( 0.6656f, 0f, 0.0264f, 0.5f ) );
        m_pGameFont.AddCharacter( 'r', new PhantomRect( 0.7072f, 0f, 0.0234f, 0.5f ) );
        m_pGameFont.AddCharacter( 's', new PhantomRect( 0.7488f, 0f, 0.0234f, 0.5f ) );
        m_pGameFont.AddCharacter( 't', new PhantomRect( 0.7904f, 0f, 0.0234f, 0.5f ) );
        m_pGameFont.AddCharacter( 'u', new PhantomRect( 0.832f, 0f, 0.0234f, 0.5f ) );
        m_pGameFont.AddCharacter( 'v', new PhantomRect( 0.8736f, 0f, 0.0234f, 0.5f ) );
        m_pGameFont.AddCharacter( 'w', new PhantomRect( 0.9152f, 0f, 0.0304f, 0.5f ) );
        m_pGameFont.AddCharacter( 'x', new PhantomRect( 0.9568f, 0f, 0.0234f, 0.5f ) );
        m_pGameFont.AddCharacter( 'y', new PhantomRect( 0f, 0.5f, 0.0234f, 0.5f ) );
        m_pGameFont.AddCharacter( 'z', new PhantomRect( 0.0416f, 0.5f, 0.0234f, 0.5f ) );
        m_pGameFont.AddCharacter( '0', new PhantomRect( 0.0832f, 0.5f, 0.0264f, 0.5f ) );
        m_pGameFont.AddCharacter( '1', new PhantomRect( 0.1248f, 0.5f, 0.0234f, 0.5f ) );
        m_pGameFont.AddCharacter( '2', new PhantomRect( 0.1664f, 0.5f, 0.0234f, 0.5f ) );
        m_pGameFont.AddCharacter( '3', new PhantomRect( 0.208f, 0.5f, 0.0234f, 0.5f ) );
        m_pGameFont.AddCharacter( '4', new PhantomRect( 0.2496f, 0.5f, 0.0234f, 0.5f ) );
        m_pGameFont.AddCharacter( '5', new PhantomRect( 0.2912f, 0.5f, 0.0234f, 0.5f ) );
        m_pGameFont.AddCharacter( '6', new PhantomRect( 0.3328f, 0.5f, 0.0234f, 0.5f ) );
        m_pGameFont.AddCharacter( '7', new PhantomRect( 0.3744f, 0.5f, 0.0234f, 0.5f ) );
        m_pGameFont.AddCharacter( '8', new PhantomRect( 0.416f, 0.5f, 0.0234f, 0.5f ) );
        m_pGameFont.AddCharacter( '9', new PhantomRect( 0.4576f, 0.5f, 0.0234f, 0.5f ) );
        m_pGameFont.AddCharacter( '.', new PhantomRect( 0.4992f, 0.5f, 0.0124f, 0.5f ) );
        m_pGameFont.AddCharacter( ' ', new PhantomRect( 0.51171875f, 0.5f, 0.015625f, 0.5f ) );
        m_pGameFont.AddCharacter( ',', new PhantomRect( 0.5408f, 0.5f, 0.0124f, 0.5f ) );
        m_pGameFont.AddCharacter( '\'', new PhantomRect( 0.5824f, 0.5f, 0.0124f, 0.5f ) );
        m_pGameFont.AddCharacter( '!', new PhantomRect( 0.624f, 0.5f, 0.0134f, 0.5f ) );
        m_pGameFont.AddCharacter( '?', new PhantomRect( 0.6656f, 0.5f, 0.0234f, 0.5f ) );
        m_pGameFont.AddCharacter( '@', new PhantomRect( 0.7072f, 0.5f, 0.0264f, 0.5f ) );
        m_pGameFont.AddCharacter( '#', new PhantomRect( 0.7488f, 0.5f, 0.0234f, 0.5f ) );
        m_pGameFont.AddCharacter( '$', new PhantomRect( 0.7904f, 0.5f, 0.0234f, 0.5f ) );
        m_pGameFont.AddCharacter( '%', new PhantomRect( 0.832f, 0.5f, 0.0234f, 0.5f ) );
        m_pGameFont.AddCharacter( '&', new PhantomRect( 0.8736f, 0.5f, 0.0234f, 0.5f ) );
        m_pGameFont.AddCharacter( '(', new PhantomRect( 0.9152f, 0.5f, 0.0234f, 0.5f ) );
        m_pGameFont.AddCharacter( ')', new PhantomRect( 0.9568f, 0.5f, 0.0234f, 0.5f ) );
        m_pGameFont.SetOverlap( 3, 0 );

        // Setup counters for the selected type's copies and the whole deck. Both start hidden and
        // become visible when HandleInput leaves the start screen.
        m_pCardTotalTextSprite = new PhantomSprite( "0", m_pCircleDrunkFont );
        m_pCardTotalTextSprite.SetFadeLevel( 0 );
        m_pCardTotalTextSprite.SetMidPosition( 0.66f, 0.77f );
        m_pCardTotalTextSprite.SetScale( 0.7f );

        m_pDeckTotalTextSprite = new PhantomSprite( "0", m_pCircleDrunkFont );
        m_pDeckTotalTextSprite.SetFadeLevel( 0 );
        m_pDeckTotalTextSprite.SetMidPosition( 0.66f, 0.85f );
        m_pDeckTotalTextSprite.SetScale( 0.7f );

        // Play counter of cards left. When a game starts, its fade is set to 0.75 and its text to
        // the deck size.
        m_pRemainingDeckCountTextSprite = new PhantomSprite( "0", m_pCircleDrunkFont );
        m_pRemainingDeckCountTextSprite.SetMidPosition( 0.80f, 0.1f );

        m_pCardSetupBarTexture = new PhantomTexture( gfxCardSetupBar, 0.4f, 0.17777778f );
        m_pStartButtonTexture = new PhantomTexture( gfxStartButton, 0.1f, 0.08888889f );

        // Each highlight is one quarter of the sheet's lower half, at x offsets 0, 0.25, 0.5 and
        // 0.75.
        m_pSetupMOIncreaseCount =  new PhantomTexture( gfxSetupButtonMO, 0.05f, 0.08888889f, new PhantomRect( 0f, 0.5f, 0.25f, 0.5f ) );
        m_pSetupMODecreaseCount =  new PhantomTexture( gfxSetupButtonMO, 0.05f, 0.08888889f, new PhantomRect( 0.25f, 0.5f, 0.25f, 0.5f ) );
        m_pSetupMOIncreaseCard =  new PhantomTexture( gfxSetupButtonMO, 0.05f, 0.08888889f, new PhantomRect( 0.5f, 0.5f, 0.25f, 0.5f ) );
        m_pSetupMODecreaseCard =  new PhantomTexture( gfxSetupButtonMO, 0.05f, 0.08888889f, new PhantomRect( 0.75f, 0.5f, 0.25f, 0.5f ) );

        // The Start highlight is the left half of the sheet's upper half and is twice as wide as
        // the other highlights.
        m_pSetupMOStartButton = new PhantomTexture( gfxSetupButtonMO, 0.1f, 0.08888889f, new PhantomRect( 0f, 0f, 0.5f, 0.5f ) );

        // Backdrop for the instruction overlay, sized like the card faces so it follows
        // bIsWebBuild.
        m_pBlankCardTexture = new PhantomTexture( gfxBlankCard, cardWidth, cardHeight );
        // Rows are stacked 0.03 apart at y 0.40, 0.43, 0.46, 0.49 and 0.52.
        for( int i = 0; i < 5; i++ )
        {
            m_pCardInstructionTextSprite[ i ] = new PhantomSprite( string.Empty, m_pGameFont );
            m_pCardInstructionTextSprite[ i ].SetMidPosition( 0.5f, 0.4f + i * 0.03f );
            m_pCardInstructionTextSprite[ i ].SetXScale( 0.75f );
            m_pCardInstructionTextSprite[ i ].SetScale( 0.75f );
        }
        // Row 0 moves up to 0.38 and is enlarged to 1.25 as the heading, overriding the loop's
        // values.
        m_pCardInstructionTextSprite[ 0 ].SetMidPosition( 0.5f, 0.38f );
        m_pCardInstructionTextSprite[ 0 ].SetScale( 1.25f );

        m_pInstructionsButtonsTexture[ 0 ] = new PhantomTexture( gfxInstructionsButtons, 0.05f, 0.08888889f, new PhantomRect( 0f, 0f, 0.5f, 0.5f ) );
        m_pInstructionsButtonsTexture[ 1 ] = new PhantomTexture( gfxInstructionsButtons, 0.05f, 0.08888889f, new PhantomRect( 0.5f, 0f, 0.5f, 0.5f ) );

        m_pInstructionsButtonsTexture[ 2 ] = new PhantomTexture( gfxInstructionsButtons, 0.05f, 0.08888889f, new PhantomRect( 0f, 0.5f, 0.5f, 0.5f ) );
        m_pInstructionsButtonsTexture[ 3 ] = new PhantomTexture( gfxInstructionsButtons, 0.05f, 0.08888889f, new PhantomRect( 0.5f, 0.5f, 0.5f, 0.5f ) );

        // Show and hide buttons share one position and are swapped by fade level, not by moving
        // them. All four start hidden; Draw sets the base pair every frame.
        m_pShowInstructionsSprite[ 0 ] = new PhantomSprite( m_pInstructionsButtonsTexture[ 0 ] );
        m_pShowInstructionsSprite[ 1 ] = new PhantomSprite( m_pInstructionsButtonsTexture[ 1 ] );

        m_pHideInstructionsSprite[ 0 ] = new PhantomSprite( m_pInstructionsButtonsTexture[ 2 ] );
        m_pHideInstructionsSprite[ 1 ] = new PhantomSprite( m_pInstructionsButtonsTexture[ 3 ] );

        PhantomPoint instructionsButtonPosition = new PhantomPoint( 0.85f,0.95f );
        m_pShowInstructionsSprite[ 0 ].SetMidPosition( instructionsButtonPosition );
        m_pShowInstructionsSprite[ 1 ].SetMidPosition( instructionsButtonPosition );

        m_pHideInstructionsSprite[ 0 ].SetMidPosition( instructionsButtonPosition );
        m_pHideInstructionsSprite[ 1 ].SetMidPosition( instructionsButtonPosition );

        m_pShowInstructionsSprite[ 0 ].SetFadeLevel( 0 );
        m_pShowInstructionsSprite[ 1 ].SetFadeLevel( 0 );

        m_pHideInstructionsSprite[ 0 ].SetFadeLevel( 0 );
        m_pHideInstructionsSprite[ 1 ].SetFadeLevel( 0 );

        // Upper half of each sheet is the normal button and the lower half the hover version.
        m_pReshuffleDeckTexture[ 0 ] = new PhantomTexture( gfx_ShuffleDeck, 0.1f, 0.08888889f, new PhantomRect( 0f, 0f, 1f, 0.5f ) );
        m_pReshuffleDeckTexture[ 1 ] = new PhantomTexture( gfx_ShuffleDeck, 0.1f, 0.08888889f, new PhantomRect( 0f, 0.5f, 1f, 0.5f ) );

        m_pEndGameTexture[ 0 ] = new PhantomTexture( gfx_EndGame, 0.1f, 0.08888889f, new PhantomRect( 0f, 0f, 1f, 0.5f ) );
        m_pEndGameTexture[ 1 ] = new PhantomTexture( gfx_EndGame, 0.1f, 0.08888889f, new PhantomRect( 0f, 0.5f, 1f, 0.5f ) );

        m_pCardInfoBubble = new PhantomTexture( gfx_CardInfoBubble, 0.1f, 0.177777777f );

        m_pBetaTexture = new PhantomTexture( gfxBetaWatermark, 0.05f, 0.044444446f );
        m_pBetaSprite = new PhantomSprite( m_pBetaTexture );
        m_pBetaSprite.SetMidPosition( 0.391f, 0.071f );
        // Watermark stays on every screen at 0.75 fade, and Draw updates and draws it each frame.
        m_pBetaSprite.SetFadeLevel( 0.75f );
    }

    public override void InitSounds()
    {
        base.InitSounds();
    }

    /// <summary>
    /// The per-frame update only renders; state changes happen in HandleInput.
    /// </summary>
    public override void UpdateGame()
    {
        Draw();
    }

    /// <summary>
    /// Renders the phase chosen by the flags: background, then the play deck or the setup screen,
    /// then the watermark and the instructions button. It also sets the base show and hide button
    /// fades from bShowingCardInstruction every frame.
    /// </summary>
    public override void Draw()
    {
        // draw background
        m_pGameBackgroundTexture.DrawMid( 0.5f, 0.5f );

        // if the card has been drawn during gameplay
        if( bPlayingAdvanced && ! bShowingStartScreen )
        {
            // Reshuffle appears only after at least one card has been turned and while
            // instructions are hidden, the same conditions HandleInput uses to accept its click.
            if( m_iCurrentDeckLocation != 0 && ! bShowingCardInstruction )
            {
                m_pReshuffleDeckTexture[ 0 ].DrawMid( 0.82f, 0.45f );
                
                // Hover rect has the button's own size (0.1 by 0.0889) and centre, so the hover
                // image lines up with the drawn button.
                PhantomRect reshuffleDeckButtonRect = PhantomUtil.CreateRectFromCenterCoord( 0.82f, 0.45f, 0.1f, 0.08888889f );
                if( reshuffleDeckButtonRect.Contains( PhantomUtil.GetCurrentMouseCoord() ) )
                    m_pReshuffleDeckTexture[ 1 ].DrawMid( 0.82f, 0.45f );
            }

            // End Game is shown on every play frame without the overlay, including before the
            // first card is turned.
            if( ! bShowingCardInstruction )
            {
                m_pEndGameTexture[ 0 ].DrawMid( 0.82f, 0.55f );

                PhantomRect endGameButtonRect = PhantomUtil.CreateRectFromCenterCoord( 0.82f, 0.55f, 0.1f, 0.08888889f );
                if( endGameButtonRect.Contains( PhantomUtil.GetCurrentMouseCoord() ) )
                    m_pEndGameTexture[ 1 ].DrawMid( 0.82f, 0.55f );
            }

            // Total cards is recomputed from the type counts instead of read from the deck list.
            // The two agree because the counts cannot change during play.
            int maxDeckSize = 0;
            for( int iIterator = 0; iIterator < CARD_TYPE_COUNT; iIterator++ )
                maxDeckSize += m_iNumberofCardType[ iIterator ];

            // Stack of face-down cards under the current card, capped at 52. With 10 cards at
            // location 3, 7 remain and 6 backs are drawn, since the loop stops at
            // remainingCardCount - 1.
            int remainingCardCount = ( maxDeckSize ) - m_iCurrentDeckLocation;
            if( remainingCardCount > 52 )
                remainingCardCount = 52;

            for( int iIterator = 0; iIterator < remainingCardCount - 1; iIterator++ )
            {
                // Backs take rotations from position 0 upward, so the stack's tilts stay fixed
                // while cards are turned. Their transform factor is 1.1 against 1 for the face.
                RenderTransform cardTransform = new RenderTransform( m_fDeckRotation[ iIterator ], new PhantomColor( 1f, 1f, 1f, 1f ), 1.1f );
                m_pAdvancedCardBackTexture.DrawMid( 0.5f, 0.5f, cardTransform );
            }

            // draw card at current location
            RenderTransform rt = new RenderTransform( m_fDeckRotation[ m_iCurrentDeckLocation ], new PhantomColor( 1f, 1f, 1f, 1f ), 1f );
            // Face of the current card, tilted by its position's rotation. The index stays in
            // range because the location is reset on reaching the deck size and empty decks cannot
            // be started.
            m_pAdvancedCardTexture[ m_iAdvancedGameDeck[ m_iCurrentDeckLocation ] ].DrawMid( 0.5f, 0.5f, rt );

            // The back sprite is drawn after the face with the same tilt, so during a flip it
            // covers the new face until its queued fade finishes.
            m_pAdvancedCardBackSprite.SetRotation( m_fDeckRotation[ m_iCurrentDeckLocation ] );
            m_pAdvancedCardBackSprite.Update();
            m_pAdvancedCardBackSprite.Draw();

            m_pRemainingDeckCountTextSprite.Update();
            m_pRemainingDeckCountTextSprite.Draw();

            // Overlay is drawn last in this block so it sits above the deck.
            if( bShowingCardInstruction )
                DrawCardInstructions( m_iAdvancedGameDeck[ m_iCurrentDeckLocation ] );
        }

        // Setup screen: shows the selected type's face, its copy count and the running deck total.
        if( bDoingGameSetup )
        {
            m_pCardSetupBarTexture.DrawMid( 0.5f, 0.8f );
            
            // draw card at current location
            m_pAdvancedCardTexture[ iCurrentCardSetup ].DrawMid( 0.5f, 0.5f );
            if( bShowingCardInstruction )
                DrawCardInstructions( iCurrentCardSetup );
        
            int deckSize = 0;
            for( int iIterator = 0; iIterator < CARD_TYPE_COUNT; iIterator++ )
                deckSize += m_iNumberofCardType[ iIterator ];
            
            // Counter text is rebuilt every frame from the counts, so changes made in HandleInput
            // appear on the next draw.
            m_pDeckTotalTextSprite.SetText( deckSize.ToString() );
            m_pDeckTotalTextSprite.Update();
            m_pDeckTotalTextSprite.Draw();

            m_pCardTotalTextSprite.SetText( m_iNumberofCardType[ iCurrentCardSetup ].ToString() );
            m_pCardTotalTextSprite.Update();
            m_pCardTotalTextSprite.Draw();

            m_pStartButtonTexture.DrawMid( 0.5f, 0.95f );
        }

        m_pBetaSprite.Update();
        m_pBetaSprite.Draw();

        // Base show and hide images swap with the overlay state. The index 1 hover images are
        // faded only by HandleInstructionButtonInput.
        if( bShowingCardInstruction ) 
        {
            m_pShowInstructionsSprite[0].SetFadeLevel( 0f );
            m_pHideInstructionsSprite[0].SetFadeLevel( 1f );
        }
        else 
        {
            m_pShowInstructionsSprite[0].SetFadeLevel( 1f );
            m_pHideInstructionsSprite[0].SetFadeLevel( 0f );
        }
        m_pShowInstructionsSprite[0].Update();
        m_pShowInstructionsSprite[1].Update();
        m_pHideInstructionsSprite[0].Update();
        m_pHideInstructionsSprite[1].Update();

        m_pShowInstructionsSprite[0].Draw();
        m_pShowInstructionsSprite[1].Draw();
        m_pHideInstructionsSprite[0].Draw();
        m_pHideInstructionsSprite[1].Draw();

        // Bubble appears only while the show button is visible, that is, while instructions are
        // closed.
        if( m_pShowInstructionsSprite[0].GetFadeLevel() == 1f )
            m_pCardInfoBubble.DrawMid( 0.85f, 0.92f );
    }

    /// <summary>
    /// Moves the phase machine on from mouse state. The start screen passes to setup on the first
    /// call without waiting for a click. Setup handles the count, type and Start buttons. Play
    /// handles reshuffle, end and flip, but only when the card-back sprite's ActionsComplete
    /// returns true. Clicks use Input.GetMouseButtonUp(0), so each action fires on release of the
    /// left button.
    /// </summary>
    public override void HandleInput()
    {
        base.HandleInput();

        PhantomPoint currentMouseLocation = PhantomUtil.GetCurrentMouseCoord();

        if( bShowingStartScreen )
        {
            // The selection goes back to the first type each time setup is entered from the start
            // screen.
            bDoingGameSetup = true;
            iCurrentCardSetup = 0;
            bShowingStartScreen = false;

            // Setup counters are revealed here; InitGraphics left them faded out.
            m_pDeckTotalTextSprite.SetFadeLevel( 1f );
            m_pCardTotalTextSprite.SetFadeLevel( 1f );
        }
        else if( bDoingGameSetup )
        {
            // The instructions toggle is checked first, but unlike in play it does not block the
            // setup buttons.
            HandleInstructionButtonInput();

            // Rects at y 0.75 change the copy count of the selected type. Rects at y 0.85 move the
            // selection between types. The left button decreases and the right one increases.
            PhantomRect m_pCardDecreaseButtonRect = PhantomUtil.CreateRectFromCenterCoord( 0.3f, 0.75f, 0.1f, 0.08888889f );
            PhantomRect m_pCardIncreaseButtonRect = PhantomUtil.CreateRectFromCenterCoord( 0.45f, 0.75f, 0.1f, 0.08888889f );

            PhantomRect m_pTotalIncreaseButtonRect = PhantomUtil.CreateRectFromCenterCoord( 0.45f, 0.85f, 0.1f, 0.08888889f );
            PhantomRect m_pTotalDecreaseButtonRect = PhantomUtil.CreateRectFromCenterCoord( 0.3f, 0.85f, 0.1f, 0.08888889f );

            PhantomRect m_pStartButtonRect = PhantomUtil.CreateRectFromCenterCoord( 0.5f, 0.95f, 0.1f, 0.08888889f );

            // Hover highlights are drawn from input handling, each at its own fixed point. Only
            // the Start highlight uses the rect centre.
            if( m_pCardDecreaseButtonRect.Contains( currentMouseLocation ) )
                m_pSetupMODecreaseCount.DrawMid( new PhantomPoint( 0.325f, 0.751f ) );

            if( m_pCardIncreaseButtonRect.Contains( currentMouseLocation ) )
                m_pSetupMOIncreaseCount.DrawMid( new PhantomPoint( 0.467f, 0.751f ) );

            if( m_pTotalDecreaseButtonRect.Contains( currentMouseLocation ) )
                m_pSetupMODecreaseCard.DrawMid( new PhantomPoint( 0.325f, 0.845f ) );

            if( m_pTotalIncreaseButtonRect.Contains( currentMouseLocation ) )
                m_pSetupMOIncreaseCard.DrawMid( new PhantomPoint( 0.467f, 0.845f ) );

            if( m_pStartButtonRect.Contains( currentMouseLocation ) )
                m_pSetupMOStartButton.DrawMid( m_pStartButtonRect.Center() );

            if( Input.GetMouseButtonUp( 0 ) )
            {
                // A type's count never drops below 0 and has no upper limit.
                if( m_pCardDecreaseButtonRect.Contains( currentMouseLocation ) 
                    && m_iNumberofCardType[ iCurrentCardSetup ] > 0 )
                {
                    m_iNumberofCardType[ iCurrentCardSetup ]--;
                }

                if( m_pCardIncreaseButtonRect.Contains( currentMouseLocation ) )
                {
                    m_iNumberofCardType[ iCurrentCardSetup ]++;
                }

                // Selection is clamped to 0 to CARD_TYPE_COUNT-1, so pressing increase at type 19
                // leaves it at 19.
                if( m_pTotalDecreaseButtonRect.Contains( currentMouseLocation ) )
                {
                    iCurrentCardSetup--;
                    if( iCurrentCardSetup < 0 )
                        iCurrentCardSetup = 0;
                }

                if( m_pTotalIncreaseButtonRect.Contains( currentMouseLocation ) )
                {
                    iCurrentCardSetup++;
                    if( iCurrentCardSetup == CARD_TYPE_COUNT ) 
                    {
                        iCurrentCardSetup = CARD_TYPE_COUNT - 1;
                    }
                }

                // Start is accepted only when at least one card has been added, which keeps the
                // play phase from indexing an empty deck.
                int maxDeckSize = 0;
                for( int iIterator = 0; iIterator < CARD_TYPE_COUNT; iIterator++ )
                    maxDeckSize += m_iNumberofCardType[ iIterator ];

                if( m_pStartButtonRect.Contains( currentMouseLocation ) && maxDeckSize > 0 )
                {
                    bPlayingAdvanced = true;
                    // The deck is built before the counter text below reads its size.
                    StartAdvancedGame();
                    bShowingStartScreen = false;

                    bDoingGameSetup = false;
                    m_iCurrentDeckLocation = 0;
                    m_pRemainingDeckCountTextSprite.SetFadeLevel( 0.75f );
                    m_pRemainingDeckCountTextSprite.SetText( m_iAdvancedGameDeck.Size().ToString() );

                    // The overlay is closed whenever a game begins.
                    bShowingCardInstruction = false;
                }
            }
        }
        // advanced card flipping phase
        else if( bPlayingAdvanced && m_pAdvancedCardBackSprite.ActionsComplete() )
        {
            // Flip exclusion zone with the same centre as the instructions button but twice its
            // width and height (0.1 by 0.1778 against 0.05 by 0.0889), so clicks near the button
            // do not turn a card.
            PhantomPoint currentShowPosition = m_pShowInstructionsSprite[0].GetMidPosition();
            PhantomRect cardShowInstructionsRect = PhantomUtil.CreateRectFromCenterCoord( currentShowPosition.x, currentShowPosition.y, 0.1f, 0.177777777f );

            HandleInstructionButtonInput();
            // While the overlay is open, nothing else in play responds. That includes the release
            // that just opened it, because the flag is already set.
            if( bShowingCardInstruction ) return;
            
            // Reshuffle puts every card back: the location returns to 0, the whole deck is
            // reshuffled, and the counter changes at the current time to the full card count.
            if( m_iCurrentDeckLocation != 0 && ! bShowingCardInstruction )
            {
                PhantomRect reshuffleCardsButtonRect = PhantomUtil.CreateRectFromCenterCoord( 0.82f, 0.45f, 0.1f, 0.08888889f );
                if( reshuffleCardsButtonRect.Contains( PhantomUtil.GetCurrentMouseCoord() ) && Input.GetMouseButtonUp( 0 ) )
                {
                    m_iCurrentDeckLocation = 0;
                    m_iAdvancedGameDeck.Shuffle();

                    int maxDeckSize = 0;
                    for( int iIterator = 0; iIterator < CARD_TYPE_COUNT; iIterator++ )
                        maxDeckSize += m_iNumberofCardType[ iIterator ];

                    int remainingCardCount = ( maxDeckSize ) - m_iCurrentDeckLocation;

                    m_pRemainingDeckCountTextSprite.QueueChangeText(
                        PhantomUtil.PhantomGetTimeMS() ,
                        remainingCardCount.ToString()
                        );
                    // Returning here keeps the same release from also turning a card.
                    return;
                }
            }

            if( ! bShowingCardInstruction )
            {
                PhantomRect endGameButtonRect = PhantomUtil.CreateRectFromCenterCoord( 0.82f, 0.55f, 0.1f, 0.08888889f );
                if( endGameButtonRect.Contains( PhantomUtil.GetCurrentMouseCoord() ) && Input.GetMouseButtonUp( 0 ) )
                {
                    // Ending keeps the counts as they are, so the next HandleInput call enters
                    // setup with the previous deck's numbers.
                    bPlayingAdvanced = false;
                    bShowingStartScreen = true;
                    m_iCurrentDeckLocation = 0;

                    return;
                }
            }

            // At location 0 the reshuffle branch is skipped, so a release over that button area
            // turns a card.
            if( Input.GetMouseButtonUp( 0 ) && ! cardShowInstructionsRect.Contains( currentMouseLocation ) )
            {
                // Flip timeline in ms from now: the back sprite shows fully at the centre at once,
                // grows from 1.12 to 1.20 starting at +250, shrinks back starting at +750, and
                // fades out starting at +1000, each step over 250. Play clicks wait on
                // ActionsComplete for this sprite.
                m_pAdvancedCardBackSprite.SetFadeLevel( 1 );
                m_pAdvancedCardBackSprite.SetMidPosition( 0.5f, 0.5f );
                m_pAdvancedCardBackSprite.QueueScale( PhantomUtil.PhantomGetTimeMS() + 250f, 1.12f, 1.20f, 250f );
                m_pAdvancedCardBackSprite.QueueScale( PhantomUtil.PhantomGetTimeMS() + 750f, 1.20f, 1.12f, 250f );
                m_pAdvancedCardBackSprite.QueueFade( PhantomUtil.PhantomGetTimeMS() + 1000f, 0, 250f );

                // The location moves on before the animation runs, so Draw at once shows the new
                // face beneath the back sprite.
                m_iCurrentDeckLocation++;

                int maxDeckSize = 0;
                for( int iIterator = 0; iIterator < CARD_TYPE_COUNT; iIterator++ )
                    maxDeckSize += m_iNumberofCardType[ iIterator ];

                // Counter pulses from 1 to 1.1 and back, and the new number is swapped in at +500
                // while it is enlarged.
                m_pRemainingDeckCountTextSprite.QueueScale( 
                    PhantomUtil.PhantomGetTimeMS() + 250f,
                    1f,
                    1.1f,
                    250f
                    );

                // With 10 cards, after the third flip the location is 3 and the counter shows 7.
                int remainingCardCount = ( maxDeckSize ) - m_iCurrentDeckLocation;

                m_pRemainingDeckCountTextSprite.QueueChangeText(
                    PhantomUtil.PhantomGetTimeMS() + 500f,
                    remainingCardCount.ToString()
                    );

                m_pRemainingDeckCountTextSprite.QueueScale(
                    PhantomUtil.PhantomGetTimeMS() + 750f ,
                    1.1f,
                    1f ,
                    250f
                    );

                // Turning the last card ends the game at once; with 3 cards, the third click ends
                // it. The location is reset for the next deck.
                if( m_iCurrentDeckLocation == maxDeckSize )
                {
                    bPlayingAdvanced = false;
                    bShowingStartScreen = true;
                    m_iCurrentDeckLocation = 0;
                }
            }
        }
    }

    /// <summary>
    /// Builds the play deck from the setup counts: one entry per copy, listed in type order, each
    /// with its own random tilt. Only the type list is then shuffled. Counts of 2 for type 0 and 1
    /// for type 3 give [0, 0, 3] and three tilts before shuffling. Both lists are cleared first, so
    /// a replay does not append to the previous deck.
    /// </summary>
    public void StartAdvancedGame()
    {
        m_iAdvancedGameDeck.Clear();
        m_fDeckRotation.Clear();

        for( int iterator01 = 0; iterator01 < CARD_TYPE_COUNT; iterator01++ )
        {
            for( int iterator02 = 0; iterator02 < m_iNumberofCardType[ iterator01 ]; iterator02++ )
            {
                m_iAdvancedGameDeck.Add( iterator01 );

                // Tilt between -20 and 20 for each position. Only the deck list is shuffled
                // afterwards, so each position keeps its tilt whichever card lands there.
                float randomRotation = UnityEngine.Random.Range( -20f, 20f );
                m_fDeckRotation.Add( randomRotation );
            }
        }

        m_iAdvancedGameDeck.Shuffle();
    }

    /// <summary>
    /// Hover and click handling for the shared show/hide button, using a 0.05 by 0.0889 rect around
    /// the show sprite's position. The hover images (index 1) are cleared on each call and lit only
    /// while the cursor is over the button. A release there toggles bShowingCardInstruction and
    /// swaps which base image is visible.
    /// </summary>
    public void HandleInstructionButtonInput()
    {
        PhantomPoint currentShowPosition = m_pShowInstructionsSprite[0].GetMidPosition();
        PhantomRect cardShowInstructionsRect = PhantomUtil.CreateRectFromCenterCoord( currentShowPosition.x, currentShowPosition.y, 0.05f, 0.08888889f );
        PhantomPoint currentMouseLocation = PhantomUtil.GetCurrentMouseCoord();

        m_pShowInstructionsSprite[1].SetFadeLevel( 0 );
        m_pHideInstructionsSprite[1].SetFadeLevel( 0 );

        if( cardShowInstructionsRect.Contains( currentMouseLocation ) )
        {
            if( ! bShowingCardInstruction )
            {
                m_pShowInstructionsSprite[1].SetFadeLevel( 1 );
                if( Input.GetMouseButtonUp( 0 ) )
                {
                    bShowingCardInstruction = true;
                    m_pShowInstructionsSprite[0].SetFadeLevel( 0 );
                    m_pShowInstructionsSprite[1].SetFadeLevel( 0 );
                    m_pHideInstructionsSprite[0].SetFadeLevel( 1 );
                }
            }
            else
            {
                m_pHideInstructionsSprite[1].SetFadeLevel( 1 );
                if( Input.GetMouseButtonUp( 0 ) )
                {
                    bShowingCardInstruction = false;
                    m_pHideInstructionsSprite[0].SetFadeLevel( 0 );
                    m_pHideInstructionsSprite[1].SetFadeLevel( 0 );
                    m_pShowInstructionsSprite[0].SetFadeLevel( 1 );
                }
            }
        }
    }

    /// <summary>
    /// Draws the overlay for one card type: the blank card enlarged to 1.25 at (0.5, 0.45), then
    /// the five text rows. The text is reset on every call, which is every frame the overlay is
    /// open.
    /// </summary>
    public void DrawCardInstructions( int cardID )
    {
        m_pBlankCardTexture.DrawMid( 0.5f, 0.45f, new RenderTransform( 0f ,new PhantomColor(1f,1f,1f,1f) , 1.25f ));

        // Case numbers match card type indices 0 to 19, in the same order as gfxCardType01 to
        // gfxCardType20. Each case sets all five rows, so no text from another card is left
        // behind.
        switch( cardID )
        {
            case 0:
                m_pCardInstructionTextSprite[ 0 ].SetText( "take a drink" );
                m_pCardInstructionTextSprite[ 1 ].SetText( "if you draw this card," );
                m_pCardInstructionTextSprite[ 2 ].SetText( "then you must take a drink!" );
                m_pCardInstructionTextSprite[ 3 ].SetText( string.Empty );
                m_pCardInstructionTextSprite[ 4 ].SetText( string.Empty );
                break;
            case 1:
                m_pCardInstructionTextSprite[ 0 ].SetText( "give a drink" );
                m_pCardInstructionTextSprite[ 1 ].SetText( "if you draw this card," );
                m_pCardInstructionTextSprite[ 2 ].SetText( "then you get to choose another" );
                m_pCardInstructionTextSprite[ 3 ].SetText( "player to take a drink!" );
                m_pCardInstructionTextSprite[ 4 ].SetText( string.Empty );
                break;
            case 2:
                m_pCardInstructionTextSprite[ 0 ].SetText( "men drink" );
                m_pCardInstructionTextSprite[ 1 ].SetText( "all men who are playing the" );
                m_pCardInstructionTextSprite[ 2 ].SetText( "game must take a drink." );
                m_pCardInstructionTextSprite[ 3 ].SetText( string.Empty );
                m_pCardInstructionTextSprite[ 4 ].SetText( string.Empty );
                break;
            case 3:
                m_pCardInstructionTextSprite[ 0 ].SetText( "women drink" );
                m_pCardInstructionTextSprite[ 1 ].SetText( "all women who are playing the" );
                m_pCardInstructionTextSprite[ 2 ].SetText( "game must take a drink." );
                m_pCardInstructionTextSprite[ 3 ].SetText( string.Empty );
                m_pCardInstructionTextSprite[ 4 ].SetText( string.Empty );
                break;
            case 4:
                m_pCardInstructionTextSprite[ 0 ].SetText( "social:" );
                m_pCardInstructionTextSprite[ 1 ].SetText( "all current players" );
                m_pCardInstructionTextSprite[ 2 ].SetText( "must take a drink!" );
                m_pCardInstructionTextSprite[ 3 ].SetText( string.Empty );
                m_pCardInstructionTextSprite[ 4 ].SetText( "cheers!" );
                break;
            case 5:
                m_pCardInstructionTextSprite[ 0 ].SetText( "date" );
                m_pCardInstructionTextSprite[ 1 ].SetText( "the person who drew this card" );
                m_pCardInstructionTextSprite[ 2 ].SetText( "must chose a date and, until this" );
                m_pCardInstructionTextSprite[ 3 ].SetText( "card is drawn again, whenever the" );
                m_pCardInstructionTextSprite[ 4 ].SetText( "player drinks their date must too." );
                break;
            case 6:
                m_pCardInstructionTextSprite[ 0 ].SetText( "rule master" );
                m_pCardInstructionTextSprite[ 1 ].SetText( "The person who drew this card" );
                m_pCardInstructionTextSprite[ 2 ].SetText( "gets to invent a new rule for" );
                m_pCardInstructionTextSprite[ 3 ].SetText( "all players to follow during" );
                m_pCardInstructionTextSprite[ 4 ].SetText( "the rest of the game." );
                break;
            case 7:
                m_pCardInstructionTextSprite[ 0 ].SetText( "question master" );
                m_pCardInstructionTextSprite[ 1 ].SetText( "until this card is drawn again, if the" );
                m_pCardInstructionTextSprite[ 2 ].SetText( "player who drew the card asks another" );
                m_pCardInstructionTextSprite[ 3 ].SetText( "player a question and they don't respond" );
                m_pCardInstructionTextSprite[ 4 ].SetText( "with another question, they drink." );
                break;
            case 8:
                m_pCardInstructionTextSprite[ 0 ].SetText( "never have i ever" );
                m_pCardInstructionTextSprite[ 1 ].SetText( "player who draws this card states" );
                m_pCardInstructionTextSprite[ 2 ].SetText( "something they've never done to" );
                m_pCardInstructionTextSprite[ 3 ].SetText( "the group. anyone who has done whatever" );
                m_pCardInstructionTextSprite[ 4 ].SetText( "is said, must take a drink." );
                break;
            case 9:
                m_pCardInstructionTextSprite[ 0 ].SetText( "rhyme" );
                m_pCardInstructionTextSprite[ 1 ].SetText( "player who draws this card says a word" );
                m_pCardInstructionTextSprite[ 2 ].SetText( "and then, going around the group clock-wise," );
                m_pCardInstructionTextSprite[ 3 ].SetText( "the other players must give a word that ryhymes" );
                m_pCardInstructionTextSprite[ 4 ].SetText( "with it. first person to mess up drinks!" );
                break;
            case 10:
                m_pCardInstructionTextSprite[ 0 ].SetText( "most likely" );
                m_pCardInstructionTextSprite[ 1 ].SetText( "whoever draws this card gives a possible event" );
                m_pCardInstructionTextSprite[ 2 ].SetText( "or scenario and all players point to who they" );
                m_pCardInstructionTextSprite[ 3 ].SetText( "think is the most likely to do whatever is said." );
                m_pCardInstructionTextSprite[ 4 ].SetText( "each finger pointing at you is one drink!" );
                break;
            case 11:
                m_pCardInstructionTextSprite[ 0 ].SetText( "waterfall" );
                m_pCardInstructionTextSprite[ 1 ].SetText( "starting with the player who drew this card" );
                m_pCardInstructionTextSprite[ 2 ].SetText( "everyone drinks, but players can't drink until" );
                m_pCardInstructionTextSprite[ 3 ].SetText( "the person to the right of them is drinking or" );
                m_pCardInstructionTextSprite[ 4 ].SetText( "stop until that person has finished as well." );
                break;
            case 12:
                m_pCardInstructionTextSprite[ 0 ].SetText( "categories" );
                m_pCardInstructionTextSprite[ 1 ].SetText( "card drawer gives a category and, going" );
                m_pCardInstructionTextSprite[ 2 ].SetText( "around the circle, everyone must give an" );
                m_pCardInstructionTextSprite[ 3 ].SetText( "example of something that falls into that" );
                m_pCardInstructionTextSprite[ 4 ].SetText( "category. first player to mess up drinks." );
                break;
            case 13:
                m_pCardInstructionTextSprite[ 0 ].SetText( "to the left" );
                m_pCardInstructionTextSprite[ 1 ].SetText( "whoever is sitting to the direct" );
                m_pCardInstructionTextSprite[ 2 ].SetText( "left of the player who drew this card" );
                m_pCardInstructionTextSprite[ 3 ].SetText( "must take a drink." );
                m_pCardInstructionTextSprite[ 4 ].SetText( string.Empty );
                break;
            case 14:
                m_pCardInstructionTextSprite[ 0 ].SetText( "to the right" );
                m_pCardInstructionTextSprite[ 1 ].SetText( "whoever is sitting to the direct" );
                m_pCardInstructionTextSprite[ 2 ].SetText( "right of the player who drew this" );
                m_pCardInstructionTextSprite[ 3 ].SetText( "card must take a drink." );
                m_pCardInstructionTextSprite[ 4 ].SetText( string.Empty );
                break;
            case 15:
                m_pCardInstructionTextSprite[ 0 ].SetText( "chug" );
                m_pCardInstructionTextSprite[ 1 ].SetText( "if you draw this card you must" );
                m_pCardInstructionTextSprite[ 2 ].SetText( "finish whatever is left of your" );
                m_pCardInstructionTextSprite[ 3 ].SetText( "drink!" );
                m_pCardInstructionTextSprite[ 4 ].SetText( string.Empty );
                break;
            case 16:
                m_pCardInstructionTextSprite[ 0 ].SetText( "moose" );
                m_pCardInstructionTextSprite[ 1 ].SetText( "once drawn the last person to give" );
                m_pCardInstructionTextSprite[ 2 ].SetText( "themselves moose antlers with their" );
                m_pCardInstructionTextSprite[ 3 ].SetText( "hands must take a drink!" );
                m_pCardInstructionTextSprite[ 4 ].SetText( string.Empty );
                break;
            case 17:
                m_pCardInstructionTextSprite[ 0 ].SetText( "race" );
                m_pCardInstructionTextSprite[ 1 ].SetText( "the player who draws this card choses" );
                m_pCardInstructionTextSprite[ 2 ].SetText( "another player to have a chugging race" );
                m_pCardInstructionTextSprite[ 3 ].SetText( "with. both players drink until their cup" );
                m_pCardInstructionTextSprite[ 4 ].SetText( "is empty. the loser pours the refills." );
                break;
            case 18:
                m_pCardInstructionTextSprite[ 0 ].SetText( "beer bitch" );
                m_pCardInstructionTextSprite[ 1 ].SetText( "until drawn again the player who picks" );
                m_pCardInstructionTextSprite[ 2 ].SetText( "up this card is responsible for getting" );
                m_pCardInstructionTextSprite[ 3 ].SetText( "everyone else refills on their drinks." );
                m_pCardInstructionTextSprite[ 4 ].SetText( string.Empty );
                break;
            case 19:
                m_pCardInstructionTextSprite[ 0 ].SetText( "spin the bottle" );
                m_pCardInstructionTextSprite[ 1 ].SetText( "the player who draws this card spins an" );
                m_pCardInstructionTextSprite[ 2 ].SetText( "empty beer bottle and must kiss whichever" );
                m_pCardInstructionTextSprite[ 3 ].SetText( "player the bottle ends pointing at." );
                m_pCardInstructionTextSprite[ 4 ].SetText( string.Empty );
                break;
            // Any id outside 0 to 19 gets a fallback message instead.
            default:
                m_pCardInstructionTextSprite[ 0 ].SetText( "undefined card" );
                m_pCardInstructionTextSprite[ 1 ].SetText( string.Empty );
                m_pCardInstructionTextSprite[ 2 ].SetText( "if you ever see this" );
                m_pCardInstructionTextSprite[ 3 ].SetText( "error message please email" );
                m_pCardInstructionTextSprite[ 4 ].SetText( "admin@cardgame.example" );
                break;
        }

        // Rows with empty text are still updated and drawn.
        for( int i = 0; i < 5; i++ )
        {
            m_pCardInstructionTextSprite[ i ].Update();
            m_pCardInstructionTextSprite[ i ].Draw();
        }
        
    }
}
