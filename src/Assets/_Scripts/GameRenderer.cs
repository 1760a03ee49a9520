using UnityEngine;

// Draws the frame for DrawUtils and PhantomTexture: each image or quad array is a GameObject with
// a MeshFilter and a MeshRenderer on the SimpleAlphaBlend shader, kept and reused from frame to
// frame, placed with DrawUtils.ConvertScreenSpaceRectToWorldSpace. Every rect is 0..1, y down.
public class GameRenderer : MonoBehaviour {
	/// <summary>
	/// Objects are reused across frames. Entries below m_iUsedObjects are drawn this frame; the
	/// rest stay inactive until NextObject hands them out again.
	/// </summary>
	protected PhantomArrayList<GameObject> m_drawObjects = new PhantomArrayList<GameObject>();
	protected int m_iUsedObjects = 0;
	protected int m_iZPos = 0;
	protected bool m_bClipping = false;
	protected PhantomRect m_clipRect;
	protected float m_fOffsetX = 0;
	protected float m_fOffsetY = 0;

	protected static Vector3[] quadVertices = new Vector3[] { new Vector3(-0.5f, -0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f), new Vector3(0.5f, 0.5f, 0f), new Vector3(0.5f, -0.5f, 0f) };
	protected static int[] quadTriangles = new int[] { 0, 1, 2, 0, 2, 3 };

	//a new frame: last frame's draws go, and the z order starts again
	public void StartRender() {
		// Only objects handed out last frame can be active, so the rest need no reset.
		for (int i = 0; i < m_iUsedObjects; i++) m_drawObjects[i].active = false;
		m_iUsedObjects = 0;
		m_iZPos = 0;
	}

	//lower z is nearer the camera, so each call is in front of all given before it
	public int GetNextZPos() {
		m_iZPos--;
		return m_iZPos;
	}

	public void SetClipRect(PhantomRect r) {
		m_clipRect = r;
		m_bClipping = true;
	}

	public void UnSetClipRect() {
		m_bClipping = false;
	}

	public void SetGameRenderOffset(float xOffset, float yOffset) {
		m_fOffsetX = xOffset;
		m_fOffsetY = yOffset;
	}

	//a null texture draws a plain coloured quad, a null transform draws it plain
	public void DrawImage(Texture2D tex, PhantomRect drawRect, PhantomRect uvRect, RenderTransform rt) {
		if (rt == null) rt = new RenderTransform();

		float w = drawRect.w * rt.globalScale * rt.xScale;
		float h = drawRect.h * rt.globalScale * rt.yScale;
		// Scaling keeps the rect's centre: a width of 0.2 at scale 0.5 becomes 0.1, and x moves
		// right by 0.05.
		PhantomRect r = new PhantomRect(drawRect.x + m_fOffsetX + (drawRect.w - w) / 2, drawRect.y + m_fOffsetY + (drawRect.h - h) / 2, w, h);

		//uv at the left, right, top and bottom edges of r, mirrored by the flips
		float uLeft = rt.horizFlip ? uvRect.x + uvRect.w : uvRect.x;
		float uRight = rt.horizFlip ? uvRect.x : uvRect.x + uvRect.w;
		float vTop = rt.vertFlip ? uvRect.y + uvRect.h : uvRect.y;
		float vBottom = rt.vertFlip ? uvRect.y : uvRect.y + uvRect.h;

		if (m_bClipping) {
			float left = Mathf.Max(r.x, m_clipRect.x);
			float right = Mathf.Min(r.x + r.w, m_clipRect.x + m_clipRect.w);
			float top = Mathf.Max(r.y, m_clipRect.y);
			float bottom = Mathf.Min(r.y + r.h, m_clipRect.y + m_clipRect.h);
			// A fully clipped image returns before NextObject, so it takes no pooled object and no
			// z slot.
			if (right <= left || bottom <= top) return;

			float uWidth = uRight - uLeft;
			float vHeight = vBottom - vTop;
			// uRight must be computed before uLeft changes, since it needs the unclipped value.
			// The same holds for vBottom before vTop. Keeping the right half of r moves uLeft
			// halfway across.
			uRight = uLeft + uWidth * (right - r.x) / r.w;
			uLeft = uLeft + uWidth * (left - r.x) / r.w;
			vBottom = vTop + vHeight * (bottom - r.y) / r.h;
			vTop = vTop + vHeight * (top - r.y) / r.h;
			r = new PhantomRect(left, top, right - left, bottom - top);
		}

		GameObject obj = NextObject(tex, rt.color);
		Mesh mesh = obj.GetComponent<MeshFilter>().mesh;
		mesh.Clear();
		mesh.vertices = quadVertices;
		// v is flipped because rects run y down while texture v runs up. The order follows
		// quadVertices: bottom left, top left, top right, bottom right.
		mesh.uv = new Vector2[] { new Vector2(uLeft, 1 - vBottom), new Vector2(uLeft, 1 - vTop), new Vector2(uRight, 1 - vTop), new Vector2(uRight, 1 - vBottom) };
		mesh.triangles = quadTriangles;

		PhantomRect worldSpace = DrawUtils.ConvertScreenSpaceRectToWorldSpace(r);
		// The mesh spans -0.5..0.5, so position sets the quad's centre and localScale sets its
		// size.
		obj.transform.position = new Vector3(worldSpace.x, worldSpace.y, GetNextZPos());
		obj.transform.localScale = new Vector3(worldSpace.w, worldSpace.h, 1.0f);
		obj.transform.localRotation = Quaternion.Euler(0, 0, -rt.rotate);
	}

	public void DrawTexturedQuadsFromArray(Texture2D tex, PhantomColor c, PhantomPoint[] positionsArray, int count) {
		DrawTexturedQuadsFromArray(tex, c, positionsArray, count, new PhantomRect(0, 0, 1, 1));
	}

	//count quads of four points each, as in Quad: top left, top right, bottom right, bottom left
	public void DrawTexturedQuadsFromArray(Texture2D tex, PhantomColor c, PhantomPoint[] positionsArray, int count, PhantomRect uvRect) {
		// positionsArray must hold at least count * 4 points.
		Vector3[] verts = new Vector3[count * 4];
		Vector2[] uvs = new Vector2[count * 4];
		int[] tris = new int[count * 6];

		for (int i = 0; i < count * 4; i++) {
			PhantomPoint p = new PhantomPoint(positionsArray[i].x + m_fOffsetX, positionsArray[i].y + m_fOffsetY);
			p = DrawUtils.ConvertScreenSpacePointToWorldSpace(p);
			verts[i] = new Vector3(p.x, p.y, 0);
			int corner = i % 4;
			// Corners 0 and 3 take the left u; corners 0 and 1 take the top v.
			uvs[i] = new Vector2(corner == 0 || corner == 3 ? uvRect.x : uvRect.x + uvRect.w, corner < 2 ? 1 - uvRect.y : 1 - uvRect.y - uvRect.h);
		}
		// Each quad's six indices are shifted by four per quad, so quad 2 uses 8, 9, 10, 8, 10,
		// 11.
		for (int i = 0; i < count * 6; i++) tris[i] = (i / 6) * 4 + quadTriangles[i % 6];

		GameObject obj = NextObject(tex, c);
		Mesh mesh = obj.GetComponent<MeshFilter>().mesh;
		mesh.Clear();
		mesh.vertices = verts;
		mesh.uv = uvs;
		mesh.triangles = tris;

		// The vertices are already in world space, so the transform only sets z.
		obj.transform.position = new Vector3(0, 0, GetNextZPos());
		obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		obj.transform.localRotation = Quaternion.Euler(0, 0, 0);
	}

	protected GameObject NextObject(Texture2D tex, PhantomColor c) {
		// The pool grows only once every existing object is in use this frame.
		if (m_iUsedObjects == m_drawObjects.Size()) {
			GameObject newObject = new GameObject("RenderObject");
			newObject.AddComponent<MeshFilter>().mesh = new Mesh();
			newObject.AddComponent<MeshRenderer>();
			newObject.renderer.material.shader = Shader.Find("SimpleAlphaBlend");
			newObject.hideFlags = HideFlags.HideInHierarchy;
			m_drawObjects.Add(newObject);
		}

		GameObject obj = m_drawObjects[m_iUsedObjects];
		m_iUsedObjects++;
		obj.active = true;
		obj.renderer.material.mainTexture = tex;
		obj.renderer.material.color = PhantomUtil.GetUnityColorFromPhantomColor(c);
		return obj;
	}
}
