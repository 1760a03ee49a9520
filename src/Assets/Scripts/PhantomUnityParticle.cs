/*
 * Animates one particle on a quad. Start builds a unit quad mesh with white vertex colors and a
 * full-texture UV map, and gives it to the MeshFilter. Each Update measures the time since
 * createTime against lifetime on the PhantomGetTimeMS millisecond clock. From that it works out
 * position, scale, rotation, fade, color, an optional sine offset and a tilemap frame, then maps
 * the screen-space rect to the transform through DrawUtils. OnDestroy tells the emitter and frees
 * the mesh.
 */
using System;
using UnityEngine;

public class PhantomUnityParticle : MonoBehaviour {
 
	protected Material sharedMaterial;
	/// <summary>
	/// Built in Start and rewritten by every Update, so Update depends on Start having run first.
	/// </summary>
	protected Mesh particleMesh;

	public PhantomPoint position;
	public PhantomPoint initialPosition;
	public PhantomPoint offset;
	public float scale;
	public float fade;
	public float rotate;
	public bool bExpired;
	public float lastUpdateTime;
	public float xVel;
	public float xAcceleration;
	public float yVel;
	public float yAcceleration;
	public float startScale;
	public float endScale;
	public bool bMatchRotationToDirection;
	public float startRotation;
	public float rotateRate;
	public float startFade;
	public float endFade;
	public bool bWavy;
	public float amplitude;
	public float period;
	public PhantomColor startColor;
	public PhantomColor endColor;
	public PhantomColor color;
	public float createTime;
	public float lifetime;
	public bool bReverse;
	public float width;
	public float height;
	public float localXAccel;
	public float localYAccel;

	public PhantomParticleEmitter emitter;
	public bool bUsesTilemap = false;
	public PhantomRect tilemapFrameSize;
	public int tilemapFrameCount;
	public int tilemapCurrentFrame;
	/// <summary>
	/// Holds the clock time in milliseconds of the last frame advance, not a duration.
	/// </summary>
	public float timeSinceLastFrameUpdate;

	public void Start() {
		// Corners run bottom-left, top-left, top-right, bottom-right; triangles 0,1,2 and 0,2,3
		// cover the quad, and the UVs map the whole texture onto it.
		Vector3[] newVertices = new Vector3[]{
			new Vector3(-0.5f, -0.5f, 0f),
			new Vector3(-0.5f, 0.5f, 0f),
			new Vector3(0.5f, 0.5f, 0f),
			new Vector3(0.5f, -0.5f, 0f)
		};
		
		Color[] colors = new Color[]{
			new Color(1f, 1f, 1f, 1f),
			new Color(1f, 1f, 1f, 1f),
			new Color(1f, 1f, 1f, 1f),
			new Color(1f, 1f, 1f, 1f)
		};

		Vector2[] uvs = new Vector2[]{
			new Vector2(0f, 0f),
			new Vector2(0f, 1f),
			new Vector2(1f, 1f),
			new Vector2(1f, 0f),
		};

		int[] triangles = new int[]
		{
			0, 1, 2,
			0, 2, 3
		};
		
		particleMesh = new Mesh();
		particleMesh.vertices = newVertices;
		particleMesh.colors = colors;
		particleMesh.triangles = triangles;
		particleMesh.uv = uvs;
		particleMesh.RecalculateNormals();
		
		GetComponent<MeshFilter>().mesh = particleMesh;
	}

	public void Update() {
		float angle = 0;

		float curTime = PhantomUtil.PhantomGetTimeMS();

		// Once expired nothing is recomputed, so the last computed state keeps being drawn.
		if(curTime - createTime > lifetime) {
			//If we're dead, don't bother moving at all
			bExpired = true;
		} else {

			// Example: createTime 1000, lifetime 2000, curTime 1500 gives 0.25; the lower clamp
			// matters when curTime is still before createTime.
			float sinceCreate = (curTime - createTime) / lifetime;

			if(sinceCreate > 1.0f) {
				sinceCreate = 1.0f;
			}

			if(sinceCreate < 0.0f) {
				sinceCreate = 0.0f;
			}

			if(bReverse) {
				sinceCreate = 1.0f - sinceCreate;
			}

			// Converts the fraction back to seconds, so velocities and accelerations are per
			// second: 0.25 * 2000 / 1000 = 0.5 s; with bReverse this counts down from lifetime.
			float effectTime = (sinceCreate * lifetime) / 1000.0f;

			if(bWavy || bMatchRotationToDirection) {
				// Velocity at effectTime, the derivative of the position formula below; angle
				// stays 0 when neither flag is set.
				float tmpVelX = (xVel + xAcceleration * effectTime) + localXAccel * effectTime;
				float tmpVelY = (yVel + yAcceleration * effectTime) + localYAccel * effectTime;
				
				angle = Mathf.Atan2(tmpVelY, tmpVelX);
			}

			//physics
			position.x = initialPosition.x + xVel * effectTime + 0.5f * xAcceleration * effectTime * effectTime + 0.5f * localXAccel * effectTime * effectTime;
			// Example: initial y 100, yVel 10, yAcceleration 4, t 0.5 gives 100 + 5 + 0.5 = 105.5.
			position.y = initialPosition.y + yVel * effectTime + 0.5f * yAcceleration * effectTime * effectTime + 0.5f * localYAccel * effectTime * effectTime;

			//scale

			scale = startScale + (endScale - startScale) * (sinceCreate);

			//rotation
			if(bMatchRotationToDirection) {
				// Radians to degrees plus 90, so travel along +x gives 90.
				rotate = (angle * 180.0f / 3.14159f) + 90.0f;
			} else {
				rotate = startRotation + rotateRate * effectTime;
			}

			//fade
			fade = startFade + (endFade - startFade) * (sinceCreate);

			//color
			color.r = startColor.r + (endColor.r - startColor.r) * (sinceCreate);
			// Alpha is not interpolated here; fade supplies it when the vertex colors are built.
			color.g = startColor.g + (endColor.g - startColor.g) * (sinceCreate);
			color.b = startColor.b + (endColor.b - startColor.b) * (sinceCreate);

			//wavy motion
			if(bWavy) {
				offset.x = 0f;
				// Uses real elapsed milliseconds rather than effectTime, so bReverse does not
				// reverse the wave. Example: period 500, elapsed 125 is a quarter cycle, giving
				// offset.y = amplitude.
				float sinceCreated = PhantomUtil.PhantomGetTimeMS() - createTime;
				float modAngle = (2.0f * (Mathf.PI)) * (sinceCreated / period);
				offset.y = (amplitude) * Mathf.Sin(modAngle);

				// Turns the wave by the travel angle so it swings across the direction of motion.
				offset = offset.RotateAroundPoint(new PhantomPoint(0f, 0f), angle);
			}

		}

		lastUpdateTime = curTime;

		PhantomRect posRect = new PhantomRect(position.x + offset.x - width / 2, position.y + offset.y - height / 2, width, height);

		//color update

		Color[] newColors = new Color[]{
			new Color(color.r, color.g, color.b, fade),
			new Color(color.r, color.g, color.b, fade),
			new Color(color.r, color.g, color.b, fade),
			new Color(color.r, color.g, color.b, fade)
		};
		
		particleMesh.colors = newColors;

		if(bUsesTilemap) {
			// Advances at most one frame per 62.5 ms check, however long the gap, and wraps to
			// frame 0.
			if(timeSinceLastFrameUpdate + 62.5f < PhantomUtil.PhantomGetTimeMS()) {
				tilemapCurrentFrame++;
				if(tilemapCurrentFrame >= tilemapFrameCount) {
					tilemapCurrentFrame = 0;
				}

				timeSinceLastFrameUpdate = PhantomUtil.PhantomGetTimeMS();
			}

			
			// U spans one frame's slice in UV units and V covers the full height. Example: w 0.25
			// at frame 2 gives U 0.5 to 0.75.
			Vector2[] newUVs = new Vector2[]{
			new Vector2(tilemapFrameSize.w * tilemapCurrentFrame, 0f),
			new Vector2(tilemapFrameSize.w * tilemapCurrentFrame, 1f),
			new Vector2(tilemapFrameSize.w * tilemapCurrentFrame + tilemapFrameSize.w, 1f),
			new Vector2(tilemapFrameSize.w * tilemapCurrentFrame + tilemapFrameSize.w, 0f),
			};
			
			particleMesh.uv = newUVs;
		}	

		//screenspace -> worldspace transform
		PhantomRect worldSpace = DrawUtils.ConvertScreenSpaceRectToWorldSpace(posRect);

		transform.position = new Vector3(worldSpace.x, worldSpace.y, DrawUtils.GetNextZPos());
		// The quad is one unit wide, so its size equals the world rect times scale.
		transform.localScale = new Vector3(worldSpace.w * scale, worldSpace.h * scale, 1.0f);
		// Negated, so a positive rotate turns the sprite clockwise.
		transform.localRotation = Quaternion.Euler(0, 0, -rotate);
	}

	public void OnDestroy() {
		//ping the emitter, let it know that we're kill
		if(emitter != null) {
			emitter.OnParticleFinished(transform.gameObject);

			//KILL THE MESH WITH FIRE
			Mesh mesh = GetComponent<MeshFilter>().sharedMesh;
			// A mesh made with new Mesh() is not freed along with the GameObject, so it is
			// destroyed explicitly.
			UnityEngine.Object.Destroy(mesh);
		}
	}
}
