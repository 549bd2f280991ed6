/*
 * Counts the number in this object's UILabel toward a target, one step every countTimeInterval
 * seconds of fixed time. SetNumber and AddNumber choose the target, StartCountProcess sizes the
 * step, FixedUpdate advances and clamps the count, and StopCounting jumps straight to the target.
 */
using UnityEngine;

public class SimpleCountingNumber : MonoBehaviour {
	
	public float stopTime;
	public float countTimeInterval=0.05f;
	public int countValueInterval=1;
	
	
	
	private UILabel myLabel;
	private int currentNumber=0;
	private int targetNumber=0;
	
	private float timeInterval=0f;
	private int	addValue=1;
	private bool countNumber=false;
	
	void Start () {
		countNumber = false;
	}
	
	void Awake()
	{
		myLabel = GetComponent<UILabel>();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void FixedUpdate()
	{
		if(!countNumber||myLabel==null)
			return;
		
		
		timeInterval+=Time.fixedDeltaTime;

		if(timeInterval>=countTimeInterval)
		{
			timeInterval=0.0f;
			currentNumber+=addValue;
				
			// The last step is clamped: counting 0 to 12 by 5 shows 5, 10, then 12 instead of 15.
			if(addValue>0)
			{
				if(currentNumber>=targetNumber)
				{
					currentNumber=targetNumber;
					countNumber=false;	
				}	
			}
			else
			{
				if(currentNumber<=targetNumber)
				{
					currentNumber=targetNumber;
					countNumber=false;	
				}	
			}
			myLabel.text = currentNumber.ToString();
		}
	}

	public void SetNumber(int newNumber)
	{
		StartCountProcess(newNumber);

	}
	
	public void SetText(string text)
	{
		
		myLabel.text=text;
		
	}
	
	public void AddNumber(int addNumber)
	{
		int finalNumber = 0 ;
		
		// While a count is still running, the addition stacks on the target: showing 40 on the way
		// to 100, AddNumber(10) aims at 110.
		if(currentNumber!=targetNumber)
		{
			finalNumber = targetNumber + addNumber;
		}
		else
		{
			finalNumber = currentNumber + addNumber;
		}
		
		StartCountProcess(finalNumber);
	}
	
	public void StopCounting()
	{
		countNumber=false;
		
		if(myLabel==null)
		{
			UnityEngine.Debug.Log("No label!");
			return;	
		}
		
		currentNumber=targetNumber;
		myLabel.text = currentNumber.ToString();	
	}
	
	void StartCountProcess(int newTargetNumber)
	{
		if(myLabel==null)
		{
			UnityEngine.Debug.Log("No label!");
			return;	
		}
		
		targetNumber = newTargetNumber;
		
		if(targetNumber==currentNumber)
		{
			return;
		}
		
		// With stopTime 1 and interval 0.05 there are 20 steps, so 0 to 100 moves by 5; for 0 to 7
		// the step rounds to 0, becomes 1, and the interval is set to 1/7 s, which stays changed
		// for later counts.
		if(stopTime>0.0f && countTimeInterval>0.0f)
		{
			int countTime = (int)(stopTime/countTimeInterval);
			int numberInterval = targetNumber - currentNumber;
			countValueInterval = Mathf.Abs(numberInterval/countTime);

			if(countValueInterval==0)
			{
				countValueInterval=1;
				countTime = Mathf.Abs((int)((float)numberInterval/(float)countValueInterval));
				
				countTimeInterval = stopTime/(float)countTime;
			}
		}

		
		if(targetNumber > currentNumber)
			addValue = countValueInterval;
		else
			addValue = -countValueInterval;
		
		
		timeInterval=0f;
		countNumber=true;
		
	}
	
}
