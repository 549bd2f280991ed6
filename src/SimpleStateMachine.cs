/*
 * Base behaviour for simple states: subclasses override Init, Begin, Run and End; enabling calls
 * Begin, each FixedUpdate while enabled calls Run, and disabling calls End.
 */
using UnityEngine;

public class SimpleStateMachine : MonoBehaviour 
{
	bool    bIsRunning;
	bool    bInit;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void FixedUpdate()
	{
		if (bIsRunning) {
			Run();
		}
	}

	void OnEnable() {
		Begin();
		bIsRunning	= true;
	}
	
	void OnDisable() {
		End();
		bIsRunning	= false;
	}
	
	public virtual void Init() {}
	// Begin()只會在EnableScript時呼叫，而且只有第一次會做Init的動作.
	public virtual void Begin(){ 
        if (!bInit) { 
            Init();  
            bInit = true; 
        } 
    }
	public virtual void Run(){}
	public virtual void End(){}

}
