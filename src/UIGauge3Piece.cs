/*
 * Draws a fill gauge from three sprites: a left cap, a center and a right cap. Awake records each
 * piece's share of the total width. SetGauge maps a 0..1 ratio onto fill amounts and moves the
 * right cap to sit at the end of the filled part. A call made before Awake is stored and replayed
 * there.
 */
using UnityEngine;

public class UIGauge3Piece : MonoBehaviour
{
    public UISprite spriteGaugeLeft;
    public UISprite spriteGaugeRight;
    public UISprite spriteGaugeCenter;

    /// <summary>
    /// Shares of the summed local widths, computed once in Awake; together they add up to 1.
    /// </summary>
    float _leftWidthRatio;
    float _rightWidthRatio;
    float _centerWidthRatio;

    bool _initialized;
    bool _reserved;
    float _reservedRatio;

    private void Awake()
    {
        _initialized = true;

        float local_width = spriteGaugeLeft.localSize.x + spriteGaugeRight.localSize.x + spriteGaugeCenter.localSize.x;

        _leftWidthRatio = spriteGaugeLeft.localSize.x / local_width;
        _rightWidthRatio = spriteGaugeRight.localSize.x / local_width;
        _centerWidthRatio = spriteGaugeCenter.localSize.x / local_width;

        if (_reserved == true)
        {
            SetGauge(_reservedRatio);
            _reserved = false;
        }
    }

    public void SetGauge(float ratio)
    {
        // Before Awake the shares are unknown, so only the last requested value is kept.
        if (_initialized == false)
        {
            _reserved = true;
            _reservedRatio = ratio;

            return;
        }

        // Ratios at or below zero empty all three pieces.
        if (ratio <= 0.0f)
        {
            spriteGaugeLeft.fillAmount = 0.0f;
            spriteGaugeRight.fillAmount = 0.0f;
            spriteGaugeCenter.fillAmount = 0.0f;
        }
        else if (ratio <= _leftWidthRatio + _rightWidthRatio)
        {
            float rr = ratio / (_leftWidthRatio + _rightWidthRatio);

            spriteGaugeCenter.fillAmount = 0.0f;
            spriteGaugeLeft.fillAmount = (ratio / _leftWidthRatio) / 2.0f;
            spriteGaugeRight.fillAmount = (ratio/ _rightWidthRatio) / 2.0f;

            if (spriteGaugeLeft.fillAmount * spriteGaugeLeft.localSize.x <= 1.0f)
            {
                spriteGaugeLeft.fillAmount = rr;
                spriteGaugeRight.fillAmount = 0.0f;
            }

            // Right cap x = left edge of the left cap + its filled width + half the right cap −
            // the right cap's unfilled width, so the right cap sits against the left fill.
            spriteGaugeRight.transform.localPosition
                = new Vector3(spriteGaugeLeft.transform.localPosition.x - (spriteGaugeLeft.localSize.x / 2.0f) + spriteGaugeLeft.localSize.x * spriteGaugeLeft.fillAmount
                    + (spriteGaugeRight.localSize.x / 2.0f) - spriteGaugeRight.localSize.x * (1.0f - spriteGaugeRight.fillAmount),
                    spriteGaugeRight.transform.localPosition.y,
                    spriteGaugeRight.transform.localPosition.z);
        }
        else if (ratio <= _leftWidthRatio + _centerWidthRatio)
        {
            // Middle band: both caps are full, and the right cap is placed at fraction (ratio −
            // left share) / center share across the center sprite.
            float rr = (ratio - _leftWidthRatio - _rightWidthRatio) / _centerWidthRatio;

            spriteGaugeCenter.fillAmount = ((ratio - _leftWidthRatio - _rightWidthRatio) / _centerWidthRatio)+0.01081081081f;
            spriteGaugeLeft.fillAmount = 1.0f;
            spriteGaugeRight.fillAmount = 1.0f;

            spriteGaugeRight.transform.localPosition
                = new Vector3(spriteGaugeCenter.transform.localPosition.x - (spriteGaugeCenter.localSize.x / 2.0f) + spriteGaugeCenter.localSize.x * ((ratio - _leftWidthRatio) / _centerWidthRatio) 
                    - (spriteGaugeRight.localSize.x / 2.0f),
                    spriteGaugeRight.transform.localPosition.y,
                    spriteGaugeRight.transform.localPosition.z);
        }
        else
        {
            // Top band: the center fill is clamped at 1, and the right cap slides on by the
            // remaining ratio over its own share.
            spriteGaugeCenter.fillAmount = Mathf.Min(1.0f, (ratio - _leftWidthRatio) / _centerWidthRatio);
            spriteGaugeLeft.fillAmount = 1.0f;
            spriteGaugeRight.fillAmount = 1.0f;

            spriteGaugeRight.transform.localPosition
                = new Vector3(spriteGaugeCenter.transform.localPosition.x - (spriteGaugeCenter.localSize.x / 2.0f) + spriteGaugeCenter.localSize.x
                    - (spriteGaugeRight.localSize.x / 2.0f) + spriteGaugeRight.localSize.x * ((ratio - _leftWidthRatio - _centerWidthRatio) / _rightWidthRatio),
                    spriteGaugeRight.transform.localPosition.y,
                    spriteGaugeRight.transform.localPosition.z);
        }
    }
}
