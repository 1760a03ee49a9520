/*
 * Spawns particles as Unity GameObjects cloned from particlePrefab and configures each one from
 * this emitter's settings. Start arms the emitter and stamps its start time. Each later Update
 * call works out how many particles are due from the time elapsed and emissionRate. It creates
 * them within the emission window and under emitterQuota, and draws every particle property
 * between its paired min and max fields. Each particle receives a reference to this emitter and is
 * scheduled for destruction after its lifetime. OnParticleFinished lowers emittedParticles, and
 * Stop disarms the emitter and resets its counters.
 */
using System;
using UnityEngine;

public class PhantomParticleEmitter
{
	/// <summary>
	/// Sets default settings; fields not assigned here, such as particlePrefab, localAccelMin,
	/// localAccelMax and emitterRotateRate, stay null or zero, so particlePrefab must be assigned
	/// before Update can emit.
	/// </summary>
	public PhantomParticleEmitter()
	{
		emitterName = "Unnamed Emitter";
		emitterStartTime = PhantomUtil.PhantomGetTimeMS();
		emitterStartTimeOffset = 0;
		emissionDuration = 1000;
		emissionRate = 50;
		emitterLocation = new PhantomPoint (0.5f, 0.5f);

		bEmitterActive = false;
		emitterQuota = 200;
		lastEmissionTime = 0;

        particleTexture = null;
        particleFilename = string.Empty;
		particleWidthPixels = 64;
		particleHeightPixels = 64;

		emitterType = PhantomParticleEmitter.EMITTER_TYPE_POINT;
		emitterTolerance = 0;
		
		emitterCircleRadius = 0.1f;
		emitterRectWidth = 16f/128;
		emitterRectHeight = 16f/96;

		bAdditive = false;
		bReverse = false;

		particleLifetimeMin = 2000;
		particleLifetimeMax = 3000;

		xVelMin = -0.3f;
		xVelMax = 0.3f;
		xAccelMin = 0;
		xAccelMax = 0;

		yVelMin = -0.6f;
		// Update picks min + r*(max-min) with r in [0,1], so a min larger than max still works;
		// here every particle gets a y velocity between -0.6 and -0.9.
		yVelMax = -0.9f;
		yAccelMin = 1.2f;
		yAccelMax = 1.5f;

		startScaleMin = 0.3f;
		startScaleMax = 0.5f;
		endScaleMin = 1.0f;
		endScaleMax = 1.0f;

		startRotationMin = -90;
		startRotationMax = 90;
		rotateRateMin = 60;
		rotateRateMax = 120;
		bMatchRotationToDirection = false;

		startFadeMin = 1;
		startFadeMax = 1;
		endFadeMin = 0;
		endFadeMax = 0;

		bWavy = false;
		amplitude = 0;
		period = 0;

		startColorMin = new PhantomColor (1,1,1,1);
		startColorMax = new PhantomColor (1,1,1,1);
		endColorMin = new PhantomColor (1,1,1,1);
		endColorMax = new PhantomColor (1,1,1,1);
		bAllParticlesUseSameColor = false;

		bUseAngleSpread = false;
		velMin = 0;
		velMax = 0;
		angleDegrees = 0;
		spreadDegrees = 0;

		emittedParticles = 0;

		bUsesTilemap = false;
		tilemapFrameSize = new PhantomRect (0,0,0,0);
		tilemapFrameCount = 0;
		tilemapCurrentFrame = 0;
		timeSinceLastFrameUpdate = 0;
	}

	~PhantomParticleEmitter()
	{
	}

	/// <summary>
	/// Arms the emitter, optionally delaying it by emitterStartTimeOffset ms, and zeroes
	/// lastEmissionTime, which Update reads as nothing emitted since this start.
	/// </summary>
	public void Start()
	{
		bEmitterActive = true;
		emitterStartTime = PhantomUtil.PhantomGetTimeMS() + emitterStartTimeOffset;
		lastEmissionTime = 0;
		emittedParticles = 0;

		if(bUsesTilemap)
		{
			// Integer Random.Range excludes its upper bound, so the frame lies in
			// 0..tilemapFrameCount-1, and every particle spawned until the next Start copies this
			// same frame and timestamp.
			tilemapCurrentFrame = UnityEngine.Random.Range(0,tilemapFrameCount);
			timeSinceLastFrameUpdate = PhantomUtil.PhantomGetTimeMS();
		}
	}

	/// <summary>
	/// Disarms the emitter; Update's bEmitterActive check then blocks all emission until Start is
	/// called again.
	/// </summary>
	public void Stop()
	{
		bEmitterActive = false;
		emitterStartTime = 0;
		lastEmissionTime = 0;
		emittedParticles = 0;
	}

	public void Update()
	{
		Update(0, 0);
	}


	public void Update(float xOffset, float yOffset)
	{
		// Emits only while the clock is strictly between emitterStartTime and emitterStartTime +
		// emissionDuration, while armed, more than emissionRate ms after the last emission, and
		// under the quota.
		if(	PhantomUtil.PhantomGetTimeMS() > emitterStartTime &&
			PhantomUtil.PhantomGetTimeMS() < emitterStartTime + emissionDuration &&
			bEmitterActive &&
			PhantomUtil.PhantomGetTimeMS() - lastEmissionTime > emissionRate &&
			emittedParticles < emitterQuota )
		{
			float difference;
			// Right after Start lastEmissionTime is 0, so the first batch is measured from the
			// start time rather than from a previous emission.
			if(lastEmissionTime == 0)
			{
				difference = PhantomUtil.PhantomGetTimeMS() - emitterStartTime;
			}
			else
			{
				difference = PhantomUtil.PhantomGetTimeMS() - lastEmissionTime;
			}
			// emissionRate acts as milliseconds per particle; with the default 50, a call 120 ms
			// after start yields 2 particles, and the leftover 20 ms is dropped because
			// lastEmissionTime is reset to now below.
			int newParticles = (int)(difference / emissionRate);

			// The quota check is repeated per particle so a large batch cannot push
			// emittedParticles past emitterQuota.
			for(int i = 0; i < newParticles && emittedParticles < emitterQuota; i++)
			{
				GameObject cur = (GameObject)UnityEngine.Object.Instantiate(particlePrefab);
				cur.GetComponent<PhantomUnityParticle>().createTime = PhantomUtil.PhantomGetTimeMS();

				if(emitterType == PhantomParticleEmitter.EMITTER_TYPE_POINT)
				{
					cur.GetComponent<PhantomUnityParticle>().position = emitterLocation;
				}
				else if(emitterType == PhantomParticleEmitter.EMITTER_TYPE_CIRCLE)
				{
					// Uniform angle in [0, 2π) and a radius between
					// emitterCircleRadius*(1-emitterTolerance) and emitterCircleRadius; a
					// tolerance of 0 puts every particle exactly on the circle edge.
					float angle = UnityEngine.Random.Range(0f,1f)*2*(float)(Math.PI);
					float radius = emitterCircleRadius - UnityEngine.Random.Range(0f,1f)*emitterTolerance*emitterCircleRadius;

					PhantomPoint location = new PhantomPoint(radius,0);
					location = location.RotateAroundPoint(new PhantomPoint(0,0),angle);
					// Rotating (radius, 0) about the origin gives the offset, whose vertical part
					// is then stretched by 1.3333.
					location.y *= 1.3333f;

					cur.GetComponent<PhantomUnityParticle>().position.x = emitterLocation.x + location.x;
					cur.GetComponent<PhantomUnityParticle>().position.y = emitterLocation.y + location.y;
				}
				else if(emitterType == PhantomParticleEmitter.EMITTER_TYPE_RECT)
				{
					// Picks the pair of width-long edges with probability width/(width+height), so
					// spawn density follows edge length; with the defaults 0.125 and about 0.1667
					// this is about 0.43.
					float ratio = emitterRectWidth/(emitterRectWidth+emitterRectHeight);

					if(UnityEngine.Random.Range(0f,1f) < ratio)
					{
						cur.GetComponent<PhantomUnityParticle>().position.x = emitterLocation.x - emitterRectWidth/2 + UnityEngine.Random.Range(0f,1f)*emitterRectWidth;
						// Random.Range(0,2) returns 0 or 1, choosing the lower-y or higher-y edge;
						// the y value moves inward from that edge by up to emitterTolerance times
						// half the height, so 0 keeps it on the edge and 1 lets it reach the
						// centre.
						if(UnityEngine.Random.Range(0,2) == 0)
						{
							cur.GetComponent<PhantomUnityParticle>().position.y = emitterLocation.y - emitterRectHeight/2 + UnityEngine.Random.Range(0f,1f)*(emitterRectHeight/2)*emitterTolerance;
						}
						else
						{
							cur.GetComponent<PhantomUnityParticle>().position.y = emitterLocation.y + emitterRectHeight/2 - UnityEngine.Random.Range(0f,1f)*(emitterRectHeight/2)*emitterTolerance;
						}
					}
					else
					{
						// Otherwise the particle lands on one of the two height-long edges, using
						// the same inward tolerance along x.
						cur.GetComponent<PhantomUnityParticle>().position.y = emitterLocation.y - emitterRectHeight/2 + UnityEngine.Random.Range(0f,1f)*emitterRectHeight;
						if(UnityEngine.Random.Range(0,2) == 0)
						{
							cur.GetComponent<PhantomUnityParticle>().position.x = emitterLocation.x - emitterRectWidth/2 + UnityEngine.Random.Range(0f,1f)*(emitterRectWidth/2)*emitterTolerance;
						}
						else
						{
							cur.GetComponent<PhantomUnityParticle>().position.x = emitterLocation.x + emitterRectWidth/2 - UnityEngine.Random.Range(0f,1f)*(emitterRectWidth/2)*emitterTolerance;
						}
					}
				}

				//position offsets
				cur.GetComponent<PhantomUnityParticle>().bReverse = bReverse;
				// The offset is applied after placement for every emitter type; offsetX and
				// offsetY keep the offset last used.
				cur.GetComponent<PhantomUnityParticle>().position.x += xOffset;
				cur.GetComponent<PhantomUnityParticle>().position.y += yOffset;
				offsetX = xOffset;
				offsetY = yOffset;

				//initialize particle parameters
				cur.GetComponent<PhantomUnityParticle>().initialPosition = cur.GetComponent<PhantomUnityParticle>().position;

				cur.GetComponent<PhantomUnityParticle>().xVel = xVelMin + UnityEngine.Random.Range(0f,1f)*(xVelMax-xVelMin);
				cur.GetComponent<PhantomUnityParticle>().yVel = yVelMin + UnityEngine.Random.Range(0f,1f)*(yVelMax-yVelMin);

				//use angle spread
				if(!bUseAngleSpread)
				{
					cur.GetComponent<PhantomUnityParticle>().xVel = xVelMin + UnityEngine.Random.Range(0f,1f)*(xVelMax-xVelMin);
					cur.GetComponent<PhantomUnityParticle>().yVel = yVelMin + UnityEngine.Random.Range(0f,1f)*(yVelMax-yVelMin);
				}
				else
				{
					float speed = velMin + UnityEngine.Random.Range(0f,1f)*(velMax-velMin);
					// Maps angleDegrees to the sin/cos form below: angleDegrees 0 with no spread
					// gives 540°, so xVel is 0 and yVel is -speed, while 90 gives 450°, so xVel is
					// speed and yVel is 0.
					float particle_angle = 360-(angleDegrees - (spreadDegrees/2) + (UnityEngine.Random.Range(0f,1f)*(spreadDegrees))) + 180;

					// Turns the emission direction by emitterRotateRate degrees for each second
					// since the emitter started.
					particle_angle += emitterRotateRate*((PhantomUtil.PhantomGetTimeMS()-emitterStartTime)/1000);

					cur.GetComponent<PhantomUnityParticle>().xVel = speed*Mathf.Sin(particle_angle*((float)Math.PI)/180);
					cur.GetComponent<PhantomUnityParticle>().yVel = speed*Mathf.Cos(particle_angle*((float)Math.PI)/180);

					// The local acceleration points along the same direction as the particle's
					// initial velocity.
					float accel = localAccelMin + UnityEngine.Random.Range(0f,1f)*(localAccelMax-localAccelMin);

					cur.GetComponent<PhantomUnityParticle>().localXAccel = accel*Mathf.Sin(particle_angle*((float)Math.PI)/180);
					cur.GetComponent<PhantomUnityParticle>().localYAccel = accel*Mathf.Cos(particle_angle*((float)Math.PI)/180);
				}

				// The x and y acceleration ranges apply in both velocity modes, on top of any
				// local acceleration.
				cur.GetComponent<PhantomUnityParticle>().xAcceleration = xAccelMin + UnityEngine.Random.Range(0f,1f)*(xAccelMax-xAccelMin);
				cur.GetComponent<PhantomUnityParticle>().yAcceleration = yAccelMin + UnityEngine.Random.Range(0f,1f)*(yAccelMax-yAccelMin);

				cur.GetComponent<PhantomUnityParticle>().startScale = startScaleMin + UnityEngine.Random.Range(0f,1f)*(startScaleMax-startScaleMin);
				cur.GetComponent<PhantomUnityParticle>().endScale = endScaleMin + UnityEngine.Random.Range(0f,1f)*(endScaleMax-endScaleMin);

				cur.GetComponent<PhantomUnityParticle>().bMatchRotationToDirection = bMatchRotationToDirection;
				cur.GetComponent<PhantomUnityParticle>().rotate = startRotationMin + UnityEngine.Random.Range(0f,1f)*(startRotationMax-startRotationMin);
				cur.GetComponent<PhantomUnityParticle>().rotateRate = rotateRateMin + UnityEngine.Random.Range(0f,1f)*(rotateRateMax-rotateRateMin);

				cur.GetComponent<PhantomUnityParticle>().bWavy = bWavy;
				cur.GetComponent<PhantomUnityParticle>().amplitude = amplitude;
				cur.GetComponent<PhantomUnityParticle>().period = period;

				cur.GetComponent<PhantomUnityParticle>().startFade = startFadeMin + UnityEngine.Random.Range(0f,1f)*(startFadeMax-startFadeMin);
				cur.GetComponent<PhantomUnityParticle>().endFade = endFadeMin + UnityEngine.Random.Range(0f,1f)*(endFadeMax-endFadeMin);
				
				cur.GetComponent<PhantomUnityParticle>().lifetime = particleLifetimeMin + UnityEngine.Random.Range(0f,1f)*(particleLifetimeMax-particleLifetimeMin);

				// Each channel is drawn independently and only r, g and b are set here; alpha
				// comes from the fade values.
				cur.GetComponent<PhantomUnityParticle>().startColor.r = startColorMin.r + UnityEngine.Random.Range(0f,1f)*(startColorMax.r-startColorMin.r);
				cur.GetComponent<PhantomUnityParticle>().startColor.g = startColorMin.g + UnityEngine.Random.Range(0f,1f)*(startColorMax.g-startColorMin.g);
				cur.GetComponent<PhantomUnityParticle>().startColor.b = startColorMin.b + UnityEngine.Random.Range(0f,1f)*(startColorMax.b-startColorMin.b);

				cur.GetComponent<PhantomUnityParticle>().endColor.r = endColorMin.r + UnityEngine.Random.Range(0f,1f)*(endColorMax.r-endColorMin.r);
				cur.GetComponent<PhantomUnityParticle>().endColor.g = endColorMin.g + UnityEngine.Random.Range(0f,1f)*(endColorMax.g-endColorMin.g);
				cur.GetComponent<PhantomUnityParticle>().endColor.b = endColorMin.b + UnityEngine.Random.Range(0f,1f)*(endColorMax.b-endColorMin.b);
				
				//set particle size according to pixel ratio
				if( DrawUtils.GetAspectRatio() == AspectRatios.AR_16X9 )
				{
				
					cur.GetComponent<PhantomUnityParticle>().width = particleWidthPixels/1280.0f;
					cur.GetComponent<PhantomUnityParticle>().height = particleHeightPixels/720.0f;
				}
				else if(DrawUtils.GetAspectRatio() == AspectRatios.AR_4X3)
				{
					cur.GetComponent<PhantomUnityParticle>().width = particleWidthPixels/1024.0f;
					cur.GetComponent<PhantomUnityParticle>().height = particleHeightPixels/768.0f;
				}
				
				if(bUsesTilemap)
				{
					cur.GetComponent<PhantomUnityParticle>().bUsesTilemap = bUsesTilemap;
					cur.GetComponent<PhantomUnityParticle>().tilemapFrameSize = tilemapFrameSize;
					cur.GetComponent<PhantomUnityParticle>().tilemapFrameCount = tilemapFrameCount;
					cur.GetComponent<PhantomUnityParticle>().tilemapCurrentFrame = tilemapCurrentFrame;
					cur.GetComponent<PhantomUnityParticle>().timeSinceLastFrameUpdate = timeSinceLastFrameUpdate;
				}

				// Gives the particle a reference back to this emitter, whose OnParticleFinished
				// lowers emittedParticles.
				cur.GetComponent<PhantomUnityParticle>().emitter = this;

				cur.GetComponent<PhantomUnityParticle>().bExpired = false;

				cur.hideFlags = HideFlags.HideInHierarchy;
				// Lifetime is in ms while Destroy takes seconds, so a 2500 ms particle is
				// destroyed after 2.5 s.
				GameObject.Destroy(cur, cur.GetComponent<PhantomUnityParticle>().lifetime/1000f);
				emittedParticles++;
				
			}

			// Set once per batch, even when the quota ended the loop early.
			lastEmissionTime = PhantomUtil.PhantomGetTimeMS();
		}
	}

	public void Draw()
	{
		Draw(0, 0);
	}

	public void Draw(float xOffset, float yOffset)
	{
	}

	public PhantomPoint ConvertScreenSpacePointToWorldSpace(PhantomPoint point)
	{
		// Maps [0,1] coordinates with y growing downward to [-1,1] with y growing upward: (0,0)
		// becomes (-1,1), (0.5,0.5) becomes (0,0), and (1,1) becomes (1,-1).
		return new PhantomPoint(point.x*2-1,point.y*-2+1);
	}

	/// <summary>
	/// Frees one quota slot, letting Update emit again once a particle finishes.
	/// </summary>
	public void OnParticleFinished(GameObject obj)
	{
		emittedParticles--;
	}

	//emitter types
	public const int EMITTER_TYPE_POINT = 0;
	public const int EMITTER_TYPE_CIRCLE = 1;
	public const int EMITTER_TYPE_RECT = 2;
	public const int EMITTER_TYPE_FILE = 3;

	public string emitterName;

	public string particleFilename;
	public GameObject particlePrefab;
	public float particleWidthPixels, particleHeightPixels;

	/// <summary>
	/// Times in ms from PhantomUtil.PhantomGetTimeMS; the offset is added to the start time in
	/// Start.
	/// </summary>
	public float emitterStartTime, emitterStartTimeOffset;
	public float emissionDuration;
	public float emissionRate;
	public PhantomPoint emitterLocation;

	public bool bEmitterActive;
	/// <summary>
	/// Maximum number of particles counted as live at once, compared against emittedParticles.
	/// </summary>
	public float emitterQuota;
	public float lastEmissionTime;

	public int emitterType;

	public float emitterCircleRadius;
	public float emitterRectWidth;
	public float emitterRectHeight;
	/// <summary>
	/// Fraction from 0 to 1 of how far inward from a circle or rectangle edge a particle may spawn.
	/// </summary>
	public float emitterTolerance;

	public PhantomTexture particleTexture;

	public bool bAdditive;
	public bool bReverse;

	// lifetime ( in milliseconds )
	public float particleLifetimeMin;
	public float particleLifetimeMax;

	// horizontal/vertical velocity range ( in screen space units )
	public float xVelMin;
	public float xVelMax;
	public float xAccelMin;
	public float xAccelMax;

	public float yVelMin;
	public float yVelMax;
	public float yAccelMin;
	public float yAccelMax;

	// begin/end scale
	public float startScaleMin;
	public float startScaleMax;
	public float endScaleMin;
	public float endScaleMax;

	// begin/end rotation ( in degrees )
	public float startRotationMin;
	public float startRotationMax;
	public float rotateRateMin;
	public float rotateRateMax;
	public bool bMatchRotationToDirection;

	// fade from/to ( 0 == transparent, 1 == full alpha )
	public float startFadeMin;
	public float startFadeMax;
	public float endFadeMin;
	public float endFadeMax;

	public bool bWavy;
	public float amplitude;
	public float period;

	// begin/end color
	public PhantomColor startColorMin;
	public PhantomColor startColorMax;
	public PhantomColor endColorMin;
	public PhantomColor endColorMax;
	public bool bAllParticlesUseSameColor;

	public bool bUseAngleSpread;
	public float velMin;
	public float velMax;
	public float angleDegrees;
	public float spreadDegrees;

	public float localAccelMin;
	public float localAccelMax;
	/// <summary>
	/// Degrees per second added to the spread direction over the emitter's running time.
	/// </summary>
	public float emitterRotateRate;

	public float offsetX, offsetY;
	
	public int emittedParticles;

	public bool bUsesTilemap;
	public PhantomRect tilemapFrameSize;
	public int tilemapFrameCount, tilemapCurrentFrame;
	public float timeSinceLastFrameUpdate;
}
