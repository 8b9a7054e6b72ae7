/*
 * Reports new content whenever the score challenge notice is active.
 */
using UnityEngine;

public class UINew_ScoreChallenge : UINewContentBase {
    public override bool IsActive()
    {
		return UINewContentNotice.IsActiveScoreChallenge();
    }
}
