/*
 * Achievement-display callback; it only passes the result to BenzeneErrorMsg.CheckResult.
 */
using UnityEngine;

namespace BenzeneCallBack
{
	public class BenzeneShowAchievementsCallBack : Benzene.IBenzeneCallback
	{
		public void OnCallback(BenzeneResult result, string data)
		{
			if(BenzeneErrorMsg.CheckResult(result))
				return;
		}
	}
}
