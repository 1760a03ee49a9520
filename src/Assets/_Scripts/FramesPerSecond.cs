public class FramesPerSecond : UnityEngine.MonoBehaviour
{
	private float updateInterval = 0.5F;
    private float accum; // FPS accumulated over the interval
    private float frames; // Frames drawn over the interval
    private float timeleft; // Left time for current interval

    private void  Start()
    {
        // Without a GUIText the script disables itself, so Update never runs.
        if (!guiText)
        {
            print("FramesPerSecond needs a GUIText component!");
            enabled = false;
            return ;
        }
        timeleft = updateInterval;
    }

    private void  Update()
    {
        timeleft -= UnityEngine.Time.deltaTime;
        // Averages per-frame rates scaled by timeScale, so 0.02s and 0.04s frames at scale 1 show
        // 37.5, not 33.33.
        accum += UnityEngine.Time.timeScale / UnityEngine.Time.deltaTime;
        ++frames;

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0f)
        {
            // display two fractional digits (f2 format)
            guiText.text = (accum/frames).ToString("f2");
            timeleft = updateInterval;
            accum = 0f;
            frames = 0f;
        }
    }
}
