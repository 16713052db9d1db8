/*
 * Runs a callback after a delay, pausing its RTimer while LevelData.game_pause is set and resuming
 * it when cleared. Each HoldOn creates a GameObject with a HoldOnInstance whose Update polls the
 * timer and, once it ends, invokes the callback and destroys its own object. Cancel destroys that
 * object early, so the callback never runs.
 */
using UnityEngine;

public class HoldOn
{
	private GameObject Go;
	
	public HoldOn(float waitTime , HoldOnInstance.FunctionToExecute func)
	{
		Go = new GameObject("HoldOn");
		HoldOnInstance holdOnInstance = Go.AddComponent<HoldOnInstance>();
		holdOnInstance.time = waitTime;
		holdOnInstance.onFunc = func;
		holdOnInstance.startHoldOn();
	}
	
	public HoldOn(float waitTime , HoldOnInstance.FunctionToExecuteWithParameter func , object par)
	{
		Go = new GameObject("HoldOn");
		HoldOnInstance holdOnInstance = Go.AddComponent<HoldOnInstance>();
		holdOnInstance.time = waitTime;
		holdOnInstance.onFuncParam = func;
		holdOnInstance.parameter = par;
		holdOnInstance.startHoldOn();
	}
	
	public void Cancel()
	{
		GameObject.Destroy(Go);
	}
}


public class HoldOnInstance : MonoBehaviour
{
	public delegate void FunctionToExecute();
	public delegate void FunctionToExecuteWithParameter(object par);
	
	public FunctionToExecute onFunc;
	public FunctionToExecuteWithParameter onFuncParam;
	public  float time;
	public object parameter;
	
	private bool  enable = false;
	private RTimer timer;
	
	public void startHoldOn()
	{
		enable = true;
		timer = new RTimer();
		timer.setSeconds(time);
		timer.reset();
	}
	
	void Update () 
	{
		if(enable)
		{
			if(timer != null)
			{
				if(LevelData.game_pause)
				{
					if(!timer.isPaused())
						timer.pause();
				}
				
				if(!LevelData.game_pause)
				{
					if(timer.isPaused())
						timer.resume();
				}
				
				if(timer.ended())
				{
					if(onFunc != null)
					{
						// Both delegates run if both are set; each HoldOn constructor sets only
						// one of them.
						onFunc.Invoke();
					}
					if(onFuncParam != null)
					{
						onFuncParam.Invoke(parameter);
					}
					
					// Destroying the object stops further polling, so each HoldOn fires at most
					// once.
					Destroy(gameObject);
				}
			}
		}
	}
}
