/*
 * Asks the player to connect an SNS account. OK starts a new SNS connection when Facebook is not
 * connected, or requests the friend list when it is; both buttons close the dialog and report the
 * choice through OnCloseAction.
 */
using System;
using UnityEngine;

public class UI_RequestSnsConnect : UIBase
{
    #region event
    public Action<bool> OnCloseAction;
    #endregion event

    #region button event
    public void OnClickOK()
    {
        destroySelf();
        if(Singleton<BenzeneManager>.Instance.IsBenzeneFaceBookConnected() == false)
        {
            Singleton<BenzeneManager>.Instance.BenzeneFaceBookSnsDisConnect();
            Singleton<SnsConnectManager>.Instance.SnsConnect(null);
        }
        else
        {
            Singleton<SnsConnectManager>.Instance.ReqFriendList();
        }

        if(OnCloseAction != null)
        {
            OnCloseAction(true);
        }
    }
    public void OnClickCancle()
    {
        destroySelf();
        if (OnCloseAction != null)
        {
            OnCloseAction(false);
        }
    }
    #endregion button event

    #region private
    private void destroySelf()
    {
        Singleton<UIManager>.Instance.DestroyUI("RequestSnsConnect");
    }
    #endregion private
}
