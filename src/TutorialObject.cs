/*
 * Runs a tutorial built from child objects. Execute turns each child into a TutorialData holding
 * every TutorialCondition and TutorialFunction below it, then initialises the conditions. Update
 * checks every unfinished entry each frame; when all of an entry's conditions hold, its functions
 * run once and it is marked complete. The object destroys itself on the first frame any entry
 * fires, and also whenever TutorialManager requests a clear.
 */
using UnityEngine;
using System;

public class TutorialObject : MonoBehaviour
{
	[Serializable]
	public class TutorialData
	{
		public TutorialCondition[] conditionArray;
		public TutorialFunction[] functionArray;
		
		public bool isComplete = false;
	}
	
	// Tutorial datas.
	private TutorialData[] _tutorialDataArray;
	
	// Control.
	private bool _executable = false;
	
	
	void Awake(   )
	{
		// Resetting the clear flag stops a clear request left over from an earlier tutorial from
		// destroying this new object on its first Update.
		Singleton< TutorialManager >.Instance.ClearTutorialObjects = false;
	}

	/// <summary>
	/// Until Execute is called, Update only watches the clear flag.
	/// </summary>
	public void Execute(   )
	{
		// Interation check is will be true.
		_executable = true;
		
		// Create lists from child.
		_tutorialDataArray = new TutorialData[ transform.childCount ];
		
		// Get tutorial datas.
		for( int i = 0; i < transform.childCount; i++ )
		{
			GameObject dataObject = transform.GetChild( i ).gameObject;
			
			_tutorialDataArray[i] = new TutorialData( );
			_tutorialDataArray[i].conditionArray = dataObject.GetComponentsInChildren< TutorialCondition >( );
			_tutorialDataArray[i].functionArray = dataObject.GetComponentsInChildren< TutorialFunction >( );
			
			foreach( TutorialCondition condition in _tutorialDataArray[i].conditionArray )
			{
				condition.Init( );
			}
		}
	}

	void Update(   )
	{
		// Check tutorial objects destroy.
		if( Singleton< TutorialManager >.Instance.ClearTutorialObjects )
		{
			Destroy( gameObject );
			return;
		}

		// Check executable.
		if( _executable == false )
		{
			return;
		}
		
		// Update tutorial datas.
		if( UpdateTutorialDatas(   ) == false )
		{
			return;
		}
		
		// Interation check is will be false.
		_executable = false;

		// Destroy self.
		Destroy( gameObject );
	}
	
	/// <summary>
	/// Returns true if at least one entry fired this frame. Entries that were still waiting are
	/// dropped when the object destroys itself.
	/// </summary>
	private bool UpdateTutorialDatas(   )
	{
		bool isComplete = false;
		bool activeCheck;
		
		// Get tutorial datas.
		foreach( TutorialData tutorialData in _tutorialDataArray )
		{
			if( tutorialData.isComplete == true )
			{
				continue;
			}
			
			// Reset activeCheck.
			activeCheck = true;
			
			// Update conditions.
			foreach( TutorialCondition condition in tutorialData.conditionArray )
			{
				// There is no break here, so every condition is updated each frame even after one
				// has failed.
				if( condition.UpdateCondition( ) == false )
				{
					activeCheck = false;
				}
			}
			
			// Update functions.
			if( activeCheck == true )
			{
				isComplete = true;
				
				foreach( TutorialFunction function in tutorialData.functionArray )
				{
					function.UpdateFunction( );
				}
				
				tutorialData.isComplete = true;
			}
		}
		
		// Return.
		return isComplete;
	}
}
