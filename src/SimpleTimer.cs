/*
 * Fixed-step timer set up by SetEndTime, SetLoop and SetTimesUpWork, then started by StartTimer;
 * FixedUpdate adds fixed delta time until the end time passes.
 */
using UnityEngine;

public class SimpleTimer : MonoBehaviour {


	float			m_endTime;
	float			m_timeInterval;
	System.Action	onTimesUp;
 	bool			isLoop;
	bool			isFinish = true;
	


	
	void Start () {
		
		
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void FixedUpdate()
	{
		if( isFinish )
			return;
		
		
		m_timeInterval += Time.fixedDeltaTime;

		
		if(m_timeInterval >= m_endTime)
		{
			// State is updated before onTimesUp runs, so the callback can call StartTimer to rerun
			// a one-shot timer.
			if(!isLoop)
			{
				StopTimer();	
			}
			else
			{
				m_timeInterval = 0;		
			}
			
			if (onTimesUp != null)
			{
				onTimesUp();
			}
		}
	}

	public void SetLoop(bool loop)
	{
		isLoop = loop;
	}

	public void SetEndTime(float endTime)
	{
		m_endTime = endTime;
	}

	public void SetTimesUpWork(System.Action timesupAction)
	{
		onTimesUp = timesupAction;
	}


	public void StartTimer()
	{
		m_timeInterval = 0;
		isFinish = false;
	}

	public void StopTimer()
	{
		isFinish = true;
	}
	
	public void EnableTimer(bool enable)
	{
		gameObject.SetActive(enable);	
	}
}
