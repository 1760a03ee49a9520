/// <summary>
/// Holds a list of emitters and forwards Start, Stop, Update and Draw to each of them in list
/// order. Update and Draw treat (0.5,0.5) as no offset and pass x-0.5 and y-0.5 to every emitter,
/// so Update(0.7,0.5) shifts newly spawned particles by +0.2 in x.
/// </summary>
public class PhantomParticleSystem
{
	public PhantomParticleSystem()
	{
		emitters = new PhantomArrayList<PhantomParticleEmitter> ();
	}

	public void Start()
	{
		for(int i = 0; i < emitters.Size(); i++)
		{
			emitters[i].Start();
		}
	}

	public void Stop()
	{
		for(int i = 0; i < emitters.Size(); i++)
		{
			emitters[i].Stop();
		}
	}

	public void Update()
	{
		Update(0.5f, 0.5f);
	}
	
	public void Update(float x, float y)
	{
		for(int i = 0; i < emitters.Size(); i++)
		{
			emitters[i].Update(x - 0.5f, y - 0.5f);
		}
	}

	public void Draw()
	{
		Draw(0.5f, 0.5f);
	}

	public void Draw(float x, float y)
	{
		for(int i = 0; i < emitters.Size(); i++)
		{
			emitters[i].Draw(x - 0.5f, y - 0.5f);
		}
	}

	public void AddEmitter(PhantomParticleEmitter pEmitter)
	{
		emitters.Add(pEmitter);
	}

	public void CreateEmitter()
	{
		emitters.Add(new PhantomParticleEmitter());
	}

	public PhantomArrayList<PhantomParticleEmitter> emitters;
}
