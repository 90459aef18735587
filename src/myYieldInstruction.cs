/*
 * Measures a delay in whole milliseconds: callers pass each step's delta to FixedUpdate and poll
 * IsDone until the rounded total reaches the delay.
 */
using UnityEngine;

public class myYieldInstruction {

	public	myYieldInstruction() { }

	public virtual void FixedUpdate(float delta) { }
}

public class myDelaySeconds : myYieldInstruction
{
	int m_startMS;
	int m_delayMS;
	
	int m_elapsedMS;
	public myDelaySeconds(float seconds) : base()
	{
		m_startMS = 0;
		m_delayMS = Mathf.RoundToInt(seconds * 1000.0f);
		m_elapsedMS = 0;
	}

	public override void FixedUpdate(float delta)
	{
		// Each delta is rounded separately, so a step of 0.0167 s adds 17 ms.
		m_elapsedMS += Mathf.RoundToInt(delta * 1000.0f);
	}

	public bool IsDone()
	{
		return (m_startMS + m_delayMS <= m_elapsedMS);
	}
}
