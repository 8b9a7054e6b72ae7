using UnityEngine;

#if UNUSED_DUPLICATE // built from AnimCurveType.cs
public enum EConditionOperator
{
	And,
	Or
};
#endif

/// <summary>
/// One step in a chain: it waits for its child conditions, runs its child functions, then starts
/// _nextCinematicObj once the checked functions are complete.
/// </summary>
public class CinematicObj : ObjBase {
	

	public EConditionOperator	conditionOperator;
	
	public bool			randomSelectFunction;
	
	public CinematicObj	_nextCinematicObj;
	
	bool				_execute = false;
	bool				_useFunctions = false;
	
	CinematicCondition[]	_cinematicConditions;
	CinematicFunction[]		_cinematicFunctions;
	
	public override EObjType GetType ()
	{
		return EObjType.Cinematic;		
	}
	
	public void Awake()
	{
		base.Awake();
		// Children are gathered once in Awake, so conditions or functions added later are never
		// seen.
		_cinematicConditions = GetComponentsInChildren<CinematicCondition>();
		_cinematicFunctions = GetComponentsInChildren<CinematicFunction>();
	}
	
	public void Init()
	{
		_execute = false;
		_useFunctions = false;
	}
	
	public bool CheckCinematicConditions()
	{
		if( _cinematicConditions == null )
		{
			return true;
		}
		
		// A step with no conditions passes at once.
		if( _cinematicConditions.Length == 0 )
		{
			return true;
		}
		
		
		for(int i=0; i<_cinematicConditions.Length; ++i)
		{
			if( _cinematicConditions[i].CheckCondition() )
			{
				// Or returns on the first met condition; And returns on the first failed one.
				if( conditionOperator == EConditionOperator.Or )
				{
					return true;
				}
			}
			else
			{
				if( conditionOperator == EConditionOperator.And )
				{
					return false;
				}
			}
		}
		
		// And의 경우에는 모든 조건이 달성되어 있어야 한다.
		if( conditionOperator == EConditionOperator.Or )
		{
			return false;
		}
		
		return true;
	}
	
	public void UseCinematicFuctions()
	{
		if( _cinematicFunctions != null )
		{
			// Random mode runs only one function, and the completion check only waits on that one,
			// since the others stay unexecuted after Init.
			if( randomSelectFunction )
			{
				int max = _cinematicFunctions.Length;
				if( max > 0 )
				{
					int rand = UnityEngine.Random.Range(0,max);
					_cinematicFunctions[ rand ].UseFuction();
				}
			}
			else
			{
				foreach(CinematicFunction function in _cinematicFunctions )
				{
					function.UseFuction();
				}
			}
		}
		
		_useFunctions = true;
	}

	public override void UpdateObj(float deltaTime)
	{
		// Time accumulates even while the step is idle.
		_objectElaspedTime += deltaTime;
		
		if( _execute == false )
		{
			return;
		}
		
		// Functions run only once per execution; after that the update just polls for their
		// completion.
		if( _useFunctions == false )
		{
			if( CheckCinematicConditions() == false )
			{
				return;
			}
			else
			{
				UseCinematicFuctions();
			}
		}
		
		
		// Function들이 모두 끝나면 다음 Function을 활성화 한다.
		bool executableFunction = true;
		if( _cinematicFunctions != null )
		{
			for(int i=0; i<_cinematicFunctions.Length; ++i)
			{
				if( _cinematicFunctions[i].IsExecute() )
				{
					// Functions with _checkComplete off never hold the chain back.
					if( _cinematicFunctions[i]._checkComplete == false )
					{
						continue;
					}
					
					if( _cinematicFunctions[i].IsComplete() == false )
					{
						executableFunction = false;
					}
				}
			}
		}
		
		if( executableFunction == true )
		{
			// Clearing _execute first means the chain hands on only once, even if later updates
			// arrive.
			_execute = false;
			if( _nextCinematicObj )
			{
				_nextCinematicObj.SetEnableObj( true );
				_nextCinematicObj.ExecuteCinematic();
			}
		}

	}
	
	public void ExecuteCinematic()
	{
		_execute = true;
		_useFunctions = false;
		
		// This relies on the arrays Awake filled; calling it before Awake has run would hit a null
		// array.
		for(int i=0; i<_cinematicConditions.Length; ++i)
		{
			_cinematicConditions[i].Init();
		}
		
		
		for(int i=0; i<_cinematicFunctions.Length; ++i)
		{
			_cinematicFunctions[i].Init();
		}
	}

	void Update()
	{
	}
}
