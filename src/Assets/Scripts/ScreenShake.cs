/*
 * Shakes the attached transform around the position saved in Start. Shake is a coroutine run by
 * StartCoroutine. It jitters x and y every updateRate seconds until a deadline measured in
 * milliseconds, then puts x and y back.
 */
using System.Collections;
using UnityEngine;

public class ScreenShake : MonoBehaviour
{
    private Vector3 initialPosition;
    public float endTime;
    public int fury = 5;
    public float updateRate = 0.05f;
    
    public void Start()
    {
         initialPosition = transform.position;
    }

    public void Update()
    {
    }

    //duration comes in as milliseconds...
    public IEnumerator Shake (float duration)
    {
        endTime = PhantomUtil.PhantomGetTimeMS() + duration;

        while (PhantomUtil.PhantomGetTimeMS() < endTime)
        {
            Vector3 tempPos = transform.position;
            // Integer Random.Range excludes its maximum, so the offset runs from -fury to fury;
            // fury 5 gives -5 to 5.
            tempPos.x = initialPosition.x + (-fury + Random.Range(0, fury * 2 + 1));
            tempPos.y = initialPosition.y + (-fury + Random.Range(0, fury * 2 + 1));
			transform.position = tempPos;
            yield return new WaitForSeconds(updateRate);
        }

        Vector3 tempPos2 = transform.position;
        tempPos2.x = initialPosition.x;
        tempPos2.y = initialPosition.y;
		transform.position = tempPos2;
    }
}
