/*
 * Places a reward box icon along a gauge sprite. SetIcon sets the box sprite and the check mark,
 * reparents the icon under the gauge at its origin with unit scale, and then moveToRate shifts it
 * sideways by rate.
 */
using UnityEngine;

public class UI_CastleDefenseLobbyRewardIcon : MonoBehaviour
{
    public UISprite _BoxSprite;
    public UISprite _CheckSprite;
    public DefWeeklyTotalData data { get; set; }
    

    private UISprite _parentGauge;

    public string _iconNameAddString;

    public bool SetIcon(string iconName, bool check, Transform parentGauge, float rate)
    {
        // With no gauge, it returns false and changes nothing.
        if (parentGauge == null)
        {
            return false;
        }

        _BoxSprite.spriteName = iconName;
        _CheckSprite.gameObject.SetActive(check);

        UISprite pgauge = parentGauge.gameObject.GetComponent <UISprite>();
        _parentGauge = pgauge;
        transform.parent = parentGauge.transform;
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
        moveToRate(_parentGauge, rate);

        return true;
    }

    private void moveToRate(UISprite parentGauge, float rate)
    {
        if (parentGauge == null)
        {
            return;
        }

        Vector2 size = _parentGauge.localSize;
        // This maps rate across the gauge width. For a width of 200, rate 0 gives x -100, 0.5
        // gives 0 and 1 gives 100, and Lerp clamps rate to 0..1.
        float halfSize = size.x * -0.5f;
        float maxHalfSize = size.x * 0.5f;
        float position = Mathf.Lerp(halfSize, maxHalfSize, rate);

        Vector3 pos = transform.localPosition;

        pos.x = position;
        transform.localPosition = pos;
        
    }

}
