/// <summary>
/// Draws one line of text as a Unity mesh made of one textured quad per character. The quads are
/// laid out in screen space around the centre and converted to world space; the game object is then
/// moved to the anchor, offset for alignment. Each instance joins the static m_updateObjects list
/// when constructed. UpdateAllObjects calls Update on each one, which deactivates it, and Draw
/// reactivates it, so the text is active only if Draw runs after the latest update pass. SetColor
/// only stores a colour; Draw applies it to the material, multiplied by the transform colour.
/// OnDestroy frees the mesh, material and object and leaves the list.
/// </summary>
public class PhantomText {
	/// <summary>
	/// These are distinct bit values, but each alignment field holds one of them and is compared by
	/// equality.
	/// </summary>
	public static int PHANTOM_TEXT_ALIGN_LEFT = 0x0001;
	public static int PHANTOM_TEXT_ALIGN_CENTER = 0x0002;
	public static int PHANTOM_TEXT_ALIGN_RIGHT = 0x0004;
	public static int PHANTOM_TEXT_ALIGN_TOP = 0x0008;
	public static int PHANTOM_TEXT_ALIGN_MIDDLE = 0x0010;
	public static int PHANTOM_TEXT_ALIGN_BOTTOM = 0x0020;

	private UnityEngine.Mesh textMesh;
	private UnityEngine.GameObject textObject;
	
	private string currentText;
	private PhantomFont font;
	private int horizontalAlignment;
	private int verticalAlignment;
	private PhantomPoint anchorPos;
	private PhantomColor textColor;
	
	/// <summary>
	/// Every live instance, shared by all, for UpdateAllObjects; Initialize and DeInitialize empty
	/// it.
	/// </summary>
	protected static PhantomArrayList<PhantomText> m_updateObjects = new PhantomArrayList<PhantomText>();
	
	public static void DeInitialize() {
		m_updateObjects.Clear();
	}
	public static void Initialize() {
		m_updateObjects.Clear();
	}
	
	public static void UpdateAllObjects() {
		for (int i = 0; i < m_updateObjects.Size(); i++) {
			m_updateObjects[i].Update();
		}
	}
	
	public void RemoveFromUpdateList() {
		m_updateObjects.Remove(this);
	}
	
	public PhantomText(PhantomFont font) {
		this.font = font;
		this.currentText = string.Empty;
		// The anchor is in the same screen space SetText lays glyphs out in, with the default at
		// the centre point 0.5, 0.5.
		anchorPos = new PhantomPoint(0.5f, 0.5f);
		horizontalAlignment = PHANTOM_TEXT_ALIGN_CENTER; 
		verticalAlignment = PHANTOM_TEXT_ALIGN_MIDDLE;
		
		UnityEngine.Shader shader;
		
		shader = UnityEngine.Shader.Find("SimpleAlphaBlend");
		
		textObject = new UnityEngine.GameObject("TextObject");
		textObject.AddComponent<UnityEngine.MeshFilter>();
		textObject.AddComponent<UnityEngine.MeshRenderer>();
		textObject.renderer.material.shader = shader;
		textObject.renderer.material.color = UnityEngine.Color.white;
		textObject.renderer.material.mainTexture = font.GetFontTexture();
		textObject.active = true;
		textMesh = new UnityEngine.Mesh();
		textColor = new PhantomColor(1.0f, 1.0f, 1.0f, 1.0f);
		
		textObject.GetComponent<UnityEngine.MeshFilter>().mesh = textMesh;
		textObject.hideFlags = UnityEngine.HideFlags.HideInHierarchy;
		
		m_updateObjects.Add(this);
	}

	/// <summary>
	/// Adds each character's advance, its width minus the font overlap, in pixels, then divides by
	/// pixels per screen width. For example, three characters 10 wide with overlap 2 give 24
	/// pixels; at 480 pixels per screen width that is 0.05.
	/// </summary>
	public float GetCurrentTextWidth() {
		int i;
		int x = 0;
		
		for (i = 0; i < currentText.Length; i++) x += (font.GetCharacterWidth(currentText[i]) - font.GetXOverlap());
		
		return ((float)x / font.GetPixelsPerScreenWidth());
	}

	public void SetFont(PhantomFont font) {
		// The same font needs no new texture and no mesh rebuild.
		if (this.font == font) return;
		
		this.font = font;
		textObject.renderer.material.mainTexture = font.GetFontTexture();
		string text = currentText;
		// Clearing currentText makes SetText see a change, so the mesh is rebuilt with the new
		// font's metrics even though the string is the same.
		currentText = null;
		SetText(text);
	}

	public void SetText(string text) {
		int i;
		int numChars;
		float drawWidth;
		float drawHeight;
		UnityEngine.Vector3[] verts;
		UnityEngine.Vector2[] UVs;
		int[] tris;
		
		char c;
		float drawX;
		PhantomRect r;
		float charWidth;
		PhantomPoint p = new PhantomPoint();
		
		// An unchanged string keeps the existing mesh.
		if (currentText == text) return;
		currentText = text;
		
		// An empty string leaves an empty mesh.
		if (currentText.Length == 0) {
			textMesh.Clear();
			return;
		}
		
		numChars = currentText.Length;
		drawWidth = GetCurrentTextWidth();
		drawHeight = (((float)font.GetCharacterHeight()) / font.GetPixelsPerScreenHeight());
		verts = new UnityEngine.Vector3[numChars*4];
		UVs = new UnityEngine.Vector2[numChars*4];
		tris = new int[numChars*6];
		
		// The run is centred on screen x 0.5: it starts half the total advance to the left.
		drawX = 0.5f - drawWidth / 2;
		
		for (i = 0; i < numChars; i++) {
			c = currentText[i];
			charWidth = (((float)font.GetCharacterWidth(c)) / font.GetPixelsPerScreenWidth());
			r = font.GetCharUVRect(c);
			
			// Each quad's corners 0 and 3 lie at y + half height and corners 1 and 2 at y - half
			// height. Corners 0 and 1 are at the left edge and 2 and 3 at the right edge.
			p.Init(drawX, 0.5f + drawHeight/2);
			p = DrawUtils.ConvertScreenSpacePointToWorldSpace(p);
			verts[i*4+0] = new UnityEngine.Vector3(p.x, p.y, 0);
			
			p.Init(drawX, 0.5f - drawHeight/2);
			p = DrawUtils.ConvertScreenSpacePointToWorldSpace(p);
			verts[i*4+1] = new UnityEngine.Vector3(p.x, p.y, 0);
			
			p.Init(drawX + charWidth, 0.5f - drawHeight/2);
			p = DrawUtils.ConvertScreenSpacePointToWorldSpace(p);
			verts[i*4+2] = new UnityEngine.Vector3(p.x, p.y, 0);
			
			p.Init(drawX + charWidth, 0.5f + drawHeight/2);
			p = DrawUtils.ConvertScreenSpacePointToWorldSpace(p);
			verts[i*4+3] = new UnityEngine.Vector3(p.x, p.y, 0);
			
			// UV v is taken as 1 - y because the glyph rect counts y the other way from the mesh
			// UVs; corners 0 and 3 take the rect's far edge, 1 - y - h.
			UVs[i*4+0] = new UnityEngine.Vector2(r.x, 1-r.y-r.h);
			UVs[i*4+1] = new UnityEngine.Vector2(r.x, 1-r.y);
			UVs[i*4+2] = new UnityEngine.Vector2(r.x + r.w, 1-r.y);
			UVs[i*4+3] = new UnityEngine.Vector2(r.x + r.w, 1-r.y-r.h);
			
			// Two triangles per quad, (0,1,2) and (0,2,3), share the diagonal from corner 0 to
			// corner 2.
			tris[i*6+0] = i*4+0;
			tris[i*6+1] = i*4+1;
			tris[i*6+2] = i*4+2;
			
			tris[i*6+3] = i*4+0;
			tris[i*6+4] = i*4+2;
			tris[i*6+5] = i*4+3;
		
			// The next glyph starts before this one's full width ends, by the font overlap,
			// matching GetCurrentTextWidth.
			drawX += ((float)font.GetCharacterWidth(c) - (float)font.GetXOverlap()) / font.GetPixelsPerScreenWidth();
		}

		// Clearing first lets the new vertex array replace the old one even when it is shorter
		// than the existing triangle indices expect.
		textMesh.Clear();
		textMesh.vertices = verts;
		textMesh.uv = UVs;
		textMesh.triangles = tris;
		textMesh.RecalculateNormals();
	}

	/// <summary>
	/// The values are copied into the stored colour, so later changes to the argument do not affect
	/// this text.
	/// </summary>
	public void SetColor(PhantomColor c) {
		textColor.r = c.r;
		textColor.g = c.g;
		textColor.b = c.b;
		textColor.a = c.a;
	}
	
	public PhantomColor GetColor() {
		return new PhantomColor(textColor.r, textColor.g, textColor.b, textColor.a);
	}

	/// <summary>
	/// Hides the object until the next Draw reactivates it.
	/// </summary>
	public void Update() {
		textObject.active = false;
	}
	
	public void SetVisible(bool bVis) {
		textObject.active = bVis;
	}
	
	/// <summary>
	/// Repositions the object with the transform's scale, gives it the next z value from DrawUtils,
	/// and makes it visible. With a transform, rotation, scale and the multiplied colour are
	/// applied; without one, only the stored colour is set, and rotation and scale stay as they
	/// were.
	/// </summary>
	public void Draw(RenderTransform transform) {
		UpdateObjectPosition(transform);
		UnityEngine.Vector3 pos = textObject.transform.position;
		pos.z = DrawUtils.GetNextZPos();
		textObject.transform.position = pos;
		
		textObject.active = true;
		
		PhantomColor finalColor = new PhantomColor(textColor.r, textColor.g, textColor.b, textColor.a);
		
		if (transform != null) {
			finalColor.r *= transform.color.r;
			finalColor.g *= transform.color.g;
			finalColor.b *= transform.color.b;
			finalColor.a *= transform.color.a;
			
			// The transform's rotation is applied with its sign reversed about the z axis.
			textObject.transform.localRotation = UnityEngine.Quaternion.Euler(0, 0, -transform.rotate);
			textObject.renderer.material.color = PhantomUtil.GetUnityColorFromPhantomColor(finalColor);
			textObject.transform.localScale = new UnityEngine.Vector2(transform.globalScale*transform.xScale, transform.globalScale*transform.yScale);
		} else {
			textObject.renderer.material.color = PhantomUtil.GetUnityColorFromPhantomColor(finalColor);
		}
	}

	/// <summary>
	/// Setting the anchor, or any alignment below, moves the object at once with a scale of 1; Draw
	/// later repeats the placement with the transform's scale.
	/// </summary>
	public void SetAnchorPosition(PhantomPoint p) {
		SetAnchorPosition(p.x, p.y);
	}
	public void SetAnchorPosition(float x, float y) {
		this.anchorPos.x = x;
		this.anchorPos.y = y;
		
		UpdateObjectPosition(null);
	}
	
	public PhantomPoint GetAnchorPosition() {
		return anchorPos;
	}

	public void SetLeftAligned() {
		horizontalAlignment = PHANTOM_TEXT_ALIGN_LEFT;
		UpdateObjectPosition(null);
	}

	public void SetCenterAligned() {
		horizontalAlignment = PHANTOM_TEXT_ALIGN_CENTER;
		UpdateObjectPosition(null);
	}
	
	public void SetRightAligned() {
		horizontalAlignment = PHANTOM_TEXT_ALIGN_RIGHT;
		UpdateObjectPosition(null);
	}

	public void SetTopAligned() {
		verticalAlignment = PHANTOM_TEXT_ALIGN_TOP;
		UpdateObjectPosition(null);
	}

	public void SetMiddleAligned() {
		verticalAlignment = PHANTOM_TEXT_ALIGN_MIDDLE;
		UpdateObjectPosition(null);
	}
	
	public void SetBottomAligned() {
		verticalAlignment = PHANTOM_TEXT_ALIGN_BOTTOM;
		UpdateObjectPosition(null);
	}

	/// <summary>
	/// The mesh is centred on its origin, so left alignment shifts the centre right by half the
	/// scaled width, and right alignment shifts it left. With anchor x 0.1, width 0.2 and scale 1,
	/// left alignment puts the centre at 0.2, so the left edge sits at 0.1. Top and bottom
	/// alignment shift the centre by half the scaled character height in the same way. Only x and y
	/// change; z keeps the value from the last Draw.
	/// </summary>
	public void UpdateObjectPosition(RenderTransform trans) {
		PhantomPoint p = new PhantomPoint(anchorPos.x, anchorPos.y);
		float xScale = 1;
		float yScale = 1;
		
		if (trans != null) {
			xScale = trans.globalScale*trans.xScale;
			yScale = trans.globalScale*trans.yScale;
		}
		
		if (horizontalAlignment == PHANTOM_TEXT_ALIGN_LEFT) {
			p.x += (GetCurrentTextWidth()*xScale/2.0f);
		} else if (horizontalAlignment == PHANTOM_TEXT_ALIGN_RIGHT) {
			p.x -= (GetCurrentTextWidth()*xScale/2.0f);
		}

		if (verticalAlignment == PHANTOM_TEXT_ALIGN_TOP) {
			p.y += ((font.GetCharacterHeight()*yScale) / font.GetPixelsPerScreenHeight()/ 2.0f);
		} else if (verticalAlignment == PHANTOM_TEXT_ALIGN_BOTTOM) {
			p.y -= ((font.GetCharacterHeight()*yScale) / font.GetPixelsPerScreenHeight()/ 2.0f);
		}
		
		p = DrawUtils.ConvertScreenSpacePointToWorldSpace(p);
		
		UnityEngine.Vector3 pos = textObject.transform.position;
		pos.x = p.x;
		pos.y = p.y;
		textObject.transform.position = pos;
	}

	/// <summary>
	/// Destroys the material as well as the object, because reading renderer.material gave this
	/// object its own material instance.
	/// </summary>
	public void OnDestroy() {
		UnityEngine.Object.Destroy(textMesh);
		UnityEngine.Object.Destroy(textObject.renderer.material);
		UnityEngine.Object.Destroy(textObject);
		RemoveFromUpdateList();
	}
}
