/*
 * Polls on each check whether the UI named _VisibleCheckUIName currently exists, and compares that
 * with the Visible flag. An empty name passes at once.
 */
using UnityEngine;

public class TutorialConditionVisibleUI_Name : TutorialCondition
{
    private bool _success;

    public bool Visible;

    public string _VisibleCheckUIName = string.Empty;

    public override bool UpdateCondition()
    {
        if (string.IsNullOrEmpty(this._VisibleCheckUIName))
        {
            return true;
        }
        UIBase uI = Singleton<UIManager>.Instance.GetUI(this._VisibleCheckUIName);
        return this.Visible == (uI != null);
    }
}
