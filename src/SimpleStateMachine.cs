using System.Collections.Generic;

public class SimpleStateMachine
{
#region Public Methods
	/// <summary>
	/// Register a new State. If the state is the first registered
	/// we automatically activate the state
	/// </summary>
	/// <param name="onStart">onStart delegate.</param>
	/// <param name="onEnd">onEnd delegate.</param>
	/// <param name="update">update delegate.</param>
	/// <param name="stateId">State identifier.</param>
	public void RegisterState(StateMachineStartEndMethod onStart, StateMachineStartEndMethod onEnd, StateMachineMethod update, int stateId)
	{
		// Duplicate ids are not rejected; Find returns whichever of them was registered first.
		State newState = new State(onStart, onEnd, update, stateId);
		allStates.Add(newState);
	}
	
	/// <summary>
	/// Updates the state machine only updating the current state (this is called by the game loop)
	/// </summary>
	public void Update()
	{
		if(currentState != null)
		{
			currentState.Update();
		}
		else
		{
			// Activating the first state
			if(allStates.Count > 0)
				SetState(allStates[0].GetStateId());
		}
	}
	
	public State Find(int stateId)
	{
		foreach(State s in allStates)
			if(s.GetStateId() == stateId)
				return s;
		return null;	
	}
	
	/// <summary>
	/// Sets the state. We try and find the state provided in the list of states, if it can be
	/// found we end the current state and start the new state, return true if we were able to
	/// find the state, false otherwise, (every time we call this method we end the current state)
	/// e.g. i could call SetState(currentStateId) to reset a state.
	/// </summary>
	/// <param name="stateId">State identifier.</param>
	public bool SetState(int stateId)
	{
		State state = Find(stateId);
		if(state != null)
		{
			if(currentState != null)
				currentState.OnEnd(stateId);
			int lastStateId = currentState == null ? -1 : currentState.GetStateId();
			currentState = state;
			currentState.OnStart(lastStateId);
			return true;
		}
		return false;
	}
#endregion
	
#region Public Class Methods
	public class State
	{
		private StateMachineStartEndMethod onStart;
		private StateMachineStartEndMethod onEnd;
		private StateMachineMethod update;
		private int stateId;
		
		public State(StateMachineStartEndMethod onStart, StateMachineStartEndMethod onEnd, StateMachineMethod update, int stateId)
		{
			this.onStart = onStart;
			this.onEnd = onEnd;
			this.update = update;
			this.stateId = stateId;
		}
		
		public void Update()
		{
			if(update != null)
				update();
		}
	
		public void OnEnd(int nextState)
		{
			if(onEnd != null)
				onEnd(nextState);
		}
	
		public void OnStart(int previousState)
		{
			if(onStart != null)
				onStart(previousState);
		}
	
		public int GetStateId()
		{
			return stateId;
		}
	}
#endregion
	
#region Public Delegates
	public delegate void StateMachineMethod();
	public delegate void StateMachineStartEndMethod(int state);
#endregion
	
#region Private Data Members
	// A list of all the possible states
	private List<State> allStates = new List<State>();
	
	// The current state we are running
	private State currentState;
#endregion
};
