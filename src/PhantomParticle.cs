/// <summary>
/// Offers particle-style calls whose bodies do nothing, except that Play() passes the current
/// millisecond time to Play(float) and IsAnimating always returns false.
/// </summary>
public class PhantomParticle
{
	public PhantomParticle()
	{
	}
	
	public void Update()
	{
	}
	
	public void Play()
	{
		Play(PhantomUtil.PhantomGetTimeMS());
	}
	
	public void Play(float fStartTime)
	{
	}
	
	public void Stop()
	{
	}
	
	public void SetMidPosition(PhantomPoint p)
	{
	}
	
	public void SetMidPosition(float x, float y)
	{
	}
	
	public bool IsAnimating()
	{
		return false;
	}
	
}
