/// <summary>
/// Base game class on top of PhantomGame. Awake fixes the DrawUtils aspect ratio to 16:9, then runs
/// Init, which runs only InitGameVariables, so subclasses put their setup in the virtual hooks.
/// Each UpdateGame call just forwards to Draw, so overrides of Draw do all of the per-frame
/// rendering. InitGraphics builds m_pFontArial from the fontArial texture and registers one
/// rectangle per printable ASCII character. Neither Init nor Awake calls InitGraphics or
/// InitSounds, so a subclass or another caller has to call them. HandleInput keeps the base input
/// handling and adds a screenshot key.
/// </summary>
public class Base2DGame : PhantomGame
{
	/// <summary>
	/// Within this class it is assigned only by InitGraphics, so it stays null until InitGraphics
	/// runs.
	/// </summary>
	protected PhantomFont m_pFontArial;

	/// <summary>
	/// This texture goes straight into the PhantomFont constructor in InitGraphics, so it has to be
	/// set before InitGraphics is called.
	/// </summary>
	public UnityEngine.Texture2D fontArial;

	public Base2DGame() : base()
	{
	}
	
	public virtual void  Awake()
	{
		// This runs before Init so that InitGameVariables overrides and every later DrawUtils
		// conversion use the 1280x720 branch instead of the 4:3 default.
		DrawUtils.SetAspectRatio(AspectRatios.AR_16X9);
		
		Init();
	}
	
	public virtual void  Start()
	{
	}
	
	public virtual void  Init()
	{
		// Only variable setup runs here; an override that also needs the font or sounds must call
		// InitGraphics or InitSounds itself.
		InitGameVariables();
	}
	
	public virtual void  InitGameVariables()
	{
	}
	
	public virtual void  InitGraphics()
	{
		// Each call builds a new font object and replaces the previous one, and the glyph
		// rectangles below are added to this new instance.
		m_pFontArial = new PhantomFont(fontArial, 1024f, 32f);
		// Every glyph has y 0 and height 0.5313, and each x is about the previous glyph's x plus
		// its width (0.00585 + 0.00485 = 0.0107 for '"'). The glyphs therefore sit side by side in
		// one row, mostly in character-code order.
		m_pFontArial.AddCharacter(' ', new PhantomRect(0f, 0f, 0.00585f, 0.5313f));
		m_pFontArial.AddCharacter('!', new PhantomRect(0.00585f, 0f, 0.00485f, 0.5313f));
		m_pFontArial.AddCharacter('"', new PhantomRect(0.0107f, 0f, 0.0078f, 0.5313f));
		
		m_pFontArial.AddCharacter('#', new PhantomRect(0.0186f, 0f, 0.0117f, 0.5313f));
		m_pFontArial.AddCharacter('$', new PhantomRect(0.0303f, 0f, 0.0088f, 0.5313f));
		m_pFontArial.AddCharacter('%', new PhantomRect(0.0391f, 0f, 0.0166f, 0.5313f));
		m_pFontArial.AddCharacter('&', new PhantomRect(0.0557f, 0f, 0.0117f, 0.5313f));
		// '(' starts at 0.0713, not at the end of '&' (0.0557 + 0.0117 = 0.0674), so the row has a
		// gap here; the apostrophe's rectangle is registered later, after '_'.
		m_pFontArial.AddCharacter('(', new PhantomRect(0.0713f, 0f, 0.0068f, 0.5313f));
		m_pFontArial.AddCharacter(')', new PhantomRect(0.0781f, 0f, 0.0049f, 0.5313f));
		m_pFontArial.AddCharacter('*', new PhantomRect(0.083f, 0f, 0.0068f, 0.5313f));
		m_pFontArial.AddCharacter('+', new PhantomRect(0.0898f, 0f, 0.0098f, 0.5313f));
		m_pFontArial.AddCharacter(',', new PhantomRect(0.0996f, 0f, 0.0049f, 0.5313f));
		m_pFontArial.AddCharacter('-', new PhantomRect(0.1045f, 0f, 0.0059f, 0.5313f));
		m_pFontArial.AddCharacter('.', new PhantomRect(0.1104f, 0f, 0.0049f, 0.5313f));
		m_pFontArial.AddCharacter('/', new PhantomRect(0.1152f, 0f, 0.0068f, 0.5313f));
		m_pFontArial.AddCharacter('0', new PhantomRect(0.1221f, 0f, 0.0098f, 0.5313f));
		m_pFontArial.AddCharacter('1', new PhantomRect(0.1318f, 0f, 0.0068f, 0.5313f));
		m_pFontArial.AddCharacter('2', new PhantomRect(0.1387f, 0f, 0.0098f, 0.5313f));
		m_pFontArial.AddCharacter('3', new PhantomRect(0.1484f, 0f, 0.0098f, 0.5313f));
		m_pFontArial.AddCharacter('4', new PhantomRect(0.1582f, 0f, 0.0098f, 0.5313f));
		m_pFontArial.AddCharacter('5', new PhantomRect(0.168f, 0f, 0.0098f, 0.5313f));
		m_pFontArial.AddCharacter('6', new PhantomRect(0.1777f, 0f, 0.0098f, 0.5313f));
		m_pFontArial.AddCharacter('7', new PhantomRect(0.1875f, 0f, 0.0098f, 0.5313f));
		m_pFontArial.AddCharacter('8', new PhantomRect(0.1973f, 0f, 0.0098f, 0.5313f));
		m_pFontArial.AddCharacter('9', new PhantomRect(0.207f, 0f, 0.0098f, 0.5313f));
		m_pFontArial.AddCharacter(':', new PhantomRect(0.2168f, 0f, 0.0059f, 0.5313f));
		m_pFontArial.AddCharacter(';', new PhantomRect(0.2227f, 0f, 0.0059f, 0.5313f));
		m_pFontArial.AddCharacter('<', new PhantomRect(0.2285f, 0f, 0.0088f, 0.5313f));
		m_pFontArial.AddCharacter('=', new PhantomRect(0.2373f, 0f, 0.0107f, 0.5313f));
		m_pFontArial.AddCharacter('>', new PhantomRect(0.248f, 0f, 0.0107f, 0.5313f));
		m_pFontArial.AddCharacter('?', new PhantomRect(0.2588f, 0f, 0.0107f, 0.5313f));
		m_pFontArial.AddCharacter('@', new PhantomRect(0.2695f, 0f, 0.0176f, 0.5313f));
		m_pFontArial.AddCharacter('A', new PhantomRect(0.2871f, 0f, 0.0117f, 0.5313f));
		m_pFontArial.AddCharacter('B', new PhantomRect(0.2988f, 0f, 0.0117f, 0.5313f));
		m_pFontArial.AddCharacter('C', new PhantomRect(0.3105f, 0f, 0.0117f, 0.5313f));
		m_pFontArial.AddCharacter('D', new PhantomRect(0.3223f, 0f, 0.0117f, 0.5313f));
		m_pFontArial.AddCharacter('E', new PhantomRect(0.334f, 0f, 0.0107f, 0.5313f));
		m_pFontArial.AddCharacter('F', new PhantomRect(0.3447f, 0f, 0.0098f, 0.5313f));
		m_pFontArial.AddCharacter('G', new PhantomRect(0.3545f, 0f, 0.0127f, 0.5313f));
		m_pFontArial.AddCharacter('H', new PhantomRect(0.3672f, 0f, 0.0117f, 0.5313f));
		m_pFontArial.AddCharacter('I', new PhantomRect(0.3789f, 0f, 0.0039f, 0.5313f));
		m_pFontArial.AddCharacter('J', new PhantomRect(0.3828f, 0f, 0.0098f, 0.5313f));
		m_pFontArial.AddCharacter('K', new PhantomRect(0.3926f, 0f, 0.0117f, 0.5313f));
		m_pFontArial.AddCharacter('L', new PhantomRect(0.4043f, 0f, 0.0098f, 0.5313f));
		m_pFontArial.AddCharacter('M', new PhantomRect(0.4141f, 0f, 0.0127f, 0.5313f));
		m_pFontArial.AddCharacter('N', new PhantomRect(0.4268f, 0f, 0.0117f, 0.5313f));
		m_pFontArial.AddCharacter('O', new PhantomRect(0.4385f, 0f, 0.0127f, 0.5313f));
		m_pFontArial.AddCharacter('P', new PhantomRect(0.4512f, 0f, 0.0107f, 0.5313f));
		m_pFontArial.AddCharacter('Q', new PhantomRect(0.4619f, 0f, 0.0127f, 0.5313f));
		m_pFontArial.AddCharacter('R', new PhantomRect(0.4746f, 0f, 0.0117f, 0.5313f));
		m_pFontArial.AddCharacter('S', new PhantomRect(0.4863f, 0f, 0.0107f, 0.5313f));
		m_pFontArial.AddCharacter('T', new PhantomRect(0.4971f, 0f, 0.0098f, 0.5313f));
		m_pFontArial.AddCharacter('U', new PhantomRect(0.5068f, 0f, 0.0117f, 0.5313f));
		m_pFontArial.AddCharacter('V', new PhantomRect(0.5186f, 0f, 0.0127f, 0.5313f));
		m_pFontArial.AddCharacter('W', new PhantomRect(0.5313f, 0f, 0.0186f, 0.5313f));
		m_pFontArial.AddCharacter('X', new PhantomRect(0.5498f, 0f, 0.0107f, 0.5313f));
		m_pFontArial.AddCharacter('Y', new PhantomRect(0.5605f, 0f, 0.0107f, 0.5313f));
		m_pFontArial.AddCharacter('Z', new PhantomRect(0.5713f, 0f, 0.0098f, 0.5313f));
		m_pFontArial.AddCharacter('[', new PhantomRect(0.5811f, 0f, 0.0088f, 0.5313f));
		m_pFontArial.AddCharacter('\\', new PhantomRect(0.5898f, 0f, 0.0068f, 0.5313f));
		m_pFontArial.AddCharacter(']', new PhantomRect(0.5967f, 0f, 0.0068f, 0.5313f));
		m_pFontArial.AddCharacter('^', new PhantomRect(0.6035f, 0f, 0.0088f, 0.5313f));
		m_pFontArial.AddCharacter('_', new PhantomRect(0.6123f, 0f, 0.0088f, 0.5313f));
		// Its x, 0.6211, continues the row from '_' (0.6123 + 0.0088), and 'a' then follows at
		// 0.6211 + 0.0059 = 0.627.
		m_pFontArial.AddCharacter('\'', new PhantomRect(0.6211f, 0f, 0.0059f, 0.5313f));
		m_pFontArial.AddCharacter('a', new PhantomRect(0.627f, 0f, 0.0098f, 0.5313f));
		m_pFontArial.AddCharacter('b', new PhantomRect(0.6367f, 0f, 0.0098f, 0.5313f));
		m_pFontArial.AddCharacter('c', new PhantomRect(0.6465f, 0f, 0.0088f, 0.5313f));
		m_pFontArial.AddCharacter('d', new PhantomRect(0.6553f, 0f, 0.0098f, 0.5313f));
		m_pFontArial.AddCharacter('e', new PhantomRect(0.665f, 0f, 0.0088f, 0.5313f));
		m_pFontArial.AddCharacter('f', new PhantomRect(0.6738f, 0f, 0.0078f, 0.5313f));
		m_pFontArial.AddCharacter('g', new PhantomRect(0.6816f, 0f, 0.0098f, 0.5313f));
		m_pFontArial.AddCharacter('h', new PhantomRect(0.6914f, 0f, 0.0098f, 0.5313f));
		m_pFontArial.AddCharacter('i', new PhantomRect(0.7012f, 0f, 0.0039f, 0.5313f));
		m_pFontArial.AddCharacter('j', new PhantomRect(0.7051f, 0f, 0.0049f, 0.5313f));
		m_pFontArial.AddCharacter('k', new PhantomRect(0.71f, 0f, 0.0088f, 0.5313f));
		m_pFontArial.AddCharacter('l', new PhantomRect(0.7188f, 0f, 0.0039f, 0.5313f));
		m_pFontArial.AddCharacter('m', new PhantomRect(0.7227f, 0f, 0.0137f, 0.5313f));
		m_pFontArial.AddCharacter('n', new PhantomRect(0.7363f, 0f, 0.0098f, 0.5313f));
		m_pFontArial.AddCharacter('o', new PhantomRect(0.7461f, 0f, 0.0098f, 0.5313f));
		m_pFontArial.AddCharacter('p', new PhantomRect(0.7559f, 0f, 0.0098f, 0.5313f));
		m_pFontArial.AddCharacter('q', new PhantomRect(0.7656f, 0f, 0.0098f, 0.5313f));
		m_pFontArial.AddCharacter('r', new PhantomRect(0.7754f, 0f, 0.0078f, 0.5313f));
		m_pFontArial.AddCharacter('s', new PhantomRect(0.7832f, 0f, 0.0088f, 0.5313f));
		m_pFontArial.AddCharacter('t', new PhantomRect(0.792f, 0f, 0.0068f, 0.5313f));
		m_pFontArial.AddCharacter('u', new PhantomRect(0.7988f, 0f, 0.0098f, 0.5313f));
		m_pFontArial.AddCharacter('v', new PhantomRect(0.8086f, 0f, 0.0098f, 0.5313f));
		m_pFontArial.AddCharacter('w', new PhantomRect(0.8184f, 0f, 0.0137f, 0.5313f));
		m_pFontArial.AddCharacter('x', new PhantomRect(0.832f, 0f, 0.0088f, 0.5313f));
		m_pFontArial.AddCharacter('y', new PhantomRect(0.8408f, 0f, 0.0107f, 0.5313f));
		m_pFontArial.AddCharacter('z', new PhantomRect(0.8516f, 0f, 0.0088f, 0.5313f));
		m_pFontArial.AddCharacter('{', new PhantomRect(0.8604f, 0f, 0.0088f, 0.5313f));
		m_pFontArial.AddCharacter('|', new PhantomRect(0.8691f, 0f, 0.0039f, 0.5313f));
		m_pFontArial.AddCharacter('}', new PhantomRect(0.873f, 0f, 0.0078f, 0.5313f));
		// The last glyph ends near 0.8916 (0.8809 + 0.0107); characters not registered in this
		// method get no rectangle in this font.
		m_pFontArial.AddCharacter('~', new PhantomRect(0.8809f, 0f, 0.0107f, 0.5313f));
	}
	
	public virtual void  InitSounds()
	{
	}
	
	public override void  UpdateGame()
	{
		// An override of UpdateGame that does not call base skips Draw for that frame.
		Draw();
	}
	
	public virtual void  Draw()
	{
	}
	
	public override void  HandleInput()
	{
		
		// Base input handling runs first, before the screenshot check.
		base.HandleInput();
		
		PhantomPoint p = PhantomUtil.GetCurrentMouseCoord();
		// GetKeyUp is true only on the frame the key is released, so each press gives one capture.
		// Random.Range with int arguments excludes the upper bound, so files are named CAP0.png to
		// CAP99998.png under a relative Screenshots folder, and a repeated number reuses an
		// existing name.
		if (UnityEngine.Input.GetKeyUp(UnityEngine.KeyCode.P))
			UnityEngine.Application.CaptureScreenshot("Screenshots/CAP" + UnityEngine.Random.Range(0, 99999) + ".png");
	}
}
