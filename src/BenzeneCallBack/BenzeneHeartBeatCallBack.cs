/*
 * Maps a heartbeat reply to the framework's version state. Result codes 1040 and 1041 set
 * DownOldApk, and 1042 sets DownOldResource. Any success resets the state to None. Other failure
 * codes leave it unchanged.
 */
namespace BenzeneCallBack
{
	public class BenzeneHeartBeatCallBack : Benzene.IBenzeneCallback
	{
		public void OnCallback(BenzeneResult result, string data)
		{
			if(!result.IsSuccess())
			{
				// 서버에서 버전이 틀렸다는 결과 리턴시
				if(result.GetResultCode() == 1040 || result.GetResultCode() == 1041)
				{
					Singleton<GameFramework>.Instance.SetDirtyVersion(GameFramework.DirtyVersion.DownOldApk);
				}
				else if( result.GetResultCode() == 1042)
				{
					Singleton<GameFramework>.Instance.SetDirtyVersion(GameFramework.DirtyVersion.DownOldResource);
				}
			}
			else
			{
				// 버전 체크시 얘는 성공 결과.
				Singleton<GameFramework>.Instance.SetDirtyVersion(GameFramework.DirtyVersion.None);
			}
		}
	}

}
