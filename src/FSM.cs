/// <summary>
/// Runs a generic state machine for an owner object. States made through CreateFSMState get the
/// owner and machine before Init runs. Update calls the current state's Execute, and ChangeState
/// calls Exit on the old state before swapping in the new one and calling Enter on it. A null state
/// leaves the machine idle.
/// </summary>
public class FSM<T>{
	
	public class FSMState{
		
		public T owner;
		public FSM<T> fsm;
		
		protected void ChangeState(FSMState _newState){
			fsm.ChangeState(_newState);
		}
		
		public virtual void Init(){}
		public virtual void Enter(){}
		public virtual void Execute(){}
		public virtual void Exit(){}
	}
	
	#region Variables
	
	private T owner;
	
	private FSMState CurrentState;
	private FSMState PreviousState;
	
	#endregion
	
	public FSM(T _owner){
		CurrentState = null;
		PreviousState = null;
		owner = _owner;
	}
	
	public U CreateFSMState<U>() where U : FSMState, new() {
		U _state = new U();
		_state.owner = owner;
		_state.fsm = this;
		_state.Init();
		
		return _state;
	}
	
	//Llama al estado actual
	public void Update() {
		if (CurrentState != null) {
			CurrentState.Execute();
		}
	}
	
	//Transiciona a un nuevo estado
	public void ChangeState(FSMState NewState){
		
		// Records whatever was current, so reverting twice toggles between the same two states.
		PreviousState = CurrentState;
		
		// Exit runs while CurrentState still holds the old state, so code called from Exit still
		// sees it as current.
		if(CurrentState!=null){
			CurrentState.Exit();
		}
		
		CurrentState = NewState;
		
		if(CurrentState!=null){
			CurrentState.Enter();
		}
	}
	
	//Devuelve al estado anterior
	public void RevertToPreviousState()
	{
		if(PreviousState != null){
			ChangeState(PreviousState);
		}
	}
	
	public FSMState GetCurrentState(){
		return CurrentState;
	}
}
