/// <summary>
/// Base for AI properties: every lifecycle hook is an empty virtual and GetAITargetData returns
/// null, while each instance owns one LTweenMotionController that GetLTweenMotionController hands
/// out.
/// </summary>
[System.Serializable]
public class AIProperty : ObjectProperty {
	private LTweenMotionController _lTweenMotionController = new LTweenMotionController();
	
	public virtual void StartAI() {
	}
	
	public virtual void UpdateAI(float deltaTime) {
	}
	
	public virtual LTweenMotionController GetLTweenMotionController() {
		return _lTweenMotionController;
	}
	
	public virtual AITargetPrefabData GetAITargetData(int idx) {
		return null;
	}
	
	public virtual void ReactionAI(ReactionType reactionType,string reactionMain,string reactionSub) {
	}
	
	public virtual void StopAI() {
	}
}
