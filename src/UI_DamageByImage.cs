/*
 * Shows a damage or heal number as a row of digit sprites, plus an effect image for some hit
 * results. OnInit collects the digit sprites once into _numberArray in name order. OnShow caps the
 * value at four digits and picks a sprite and color for each digit from _hitResultType, read after
 * base.OnShow has run. It then lays the digits out centered on the origin and hides the unused
 * slots. OnUpdateSize scales the whole object from _fontSize.
 */
using System;
using UnityEngine;

public class UI_DamageByImage : UI_Damage
{
    public Color numberHeal_Color = Color.white;
    public Color numberStrong_Color = Color.white;
    public Color numberCritical_Color = Color.white;
    public Color numberNormal_Color = Color.white;
    public string numberHeal_SpriteName;
    public string numberStrong_SpriteName;
    public string numberCritical_SpriteName;
    public string numberNormal_SpriteName;
    public string imageCriticalName;
    public string imageBlockName;
    public string imageMisskName;
    public UISprite spriteEffectType;
    public Vector3 orginDamageEffectPos;
    public float numberBetweenFactor;

    /// <summary>
    /// Multiplier from _fontSize to local scale; OnInit replaces the 1.0 default with 0.025.
    /// </summary>
    private float _adjustScale = 1.0f;
    public string NumberChildName = "Num";

    //--------------------------------------------------------------------------------------------------------
    protected override void OnInit()
    {
        base.OnInit();
        // 기본 백분위 스케일
        _adjustScale = 0.025f;

        // damageChange에 붙어있는 UISample Num이라는 자식 오브젝트들을 가져온다.
        if (_numberArray == null)
        {
            // Two passes: first count the children whose names start with NumberChildName, then
            // fill slot i with the child named exactly NumberChildName plus i+1, so with "Num"
            // slot 0 holds "Num1". A counted slot with no exact name match stays null.
            int count = 0;
            // Passing true includes inactive children, which matters because OnShow deactivates
            // the digits it does not use.
            UISprite[] findSprite = GetComponentsInChildren<UISprite>(true);
            for (int i = 0; i < findSprite.Length; ++i)
            {
                if (findSprite[i].name.StartsWith(NumberChildName))
                {
                    count++;
                }
            }
            _numberArray = new UISprite[count];
            for (int i = 0; i < count; ++i)
            {
                string tmp = NumberChildName + (i + 1);
                for (int j = 0; j < findSprite.Length; ++j)
                {
                    if (tmp.Equals(findSprite[j].name))
                    {
                        _numberArray[i] = findSprite[j];
                        break;
                    }
                }
            }
        }
    }

    //--------------------------------------------------------------------------------------------------------
    protected override void OnShow(int damage, HitResultType hitResultType)
    {
        base.OnShow(damage, hitResultType);

        // 사이즈 조절.
        if(damage >= 10000)
        {
            // Values of 10000 or more show as 9999, so the number never needs more than four
            // digits.
            damage = 9999;
        }
        
        string strDamage = damage.ToString();

        int digits = 0;
        // Zero or negative damage shows no digits at all. digits is also capped by the slot count,
        // so a four-digit value with three slots shows only its first three characters.
        if(damage > 0)
        {
            digits = Mathf.Min(_numberArray.Length, strDamage.Length);
        }

        float damageWidth = 0.0f;
        
        for (int i = 0; i < digits; ++i)
        {
            string numberImageName = GetNumberImageName_HitResultType();
            // Subtracting '0' turns the character into its digit value: '7' gives 7, so the sprite
            // name is the prefix followed by 7.
            int numberIndex = strDamage[i] - '0';

            _numberArray[i].spriteName = numberImageName + numberIndex;
            _numberArray[i].color = GetNumberColor_HitResultType();
            _numberArray[i].MakePixelPerfect();

            damageWidth += _numberArray[i].width;
        }

        // Trace with three digits each 20 wide and numberBetweenFactor 4: damageWidth starts at 60
        // and decreaseNumberSpace is 2, so 60 - (2-1)*4 = 56. The first digit then sits at -28 and
        // the next ones at -12 and 4, each step being a width minus the factor.
        int decreaseNumberSpace = Mathf.Clamp(digits - 1, 0, digits - 1);
        damageWidth -= ((decreaseNumberSpace - 1) * numberBetweenFactor);

        // -widtth / 2 해줘야지 정중앙을 기준으로 그려진다.
        float currPosX = -damageWidth / 2;

        for (int i = 0; i < digits; ++i)
        {
            _numberArray[i].transform.localPosition = new Vector3(currPosX, 0, 0);
            _numberArray[i].gameObject.SetActive(true);

            currPosX += (_numberArray[i].width - numberBetweenFactor);
        }

        // Slots past the shown digits are hidden, so digits from an earlier, longer value do not
        // stay on screen.
        for (int i = digits; i < _numberArray.Length; ++i)
        {
            _numberArray[i].gameObject.SetActive(false);
        }

        if(spriteEffectType != null)
        {
            if (IsEffect())
            {
                spriteEffectType.gameObject.SetActive(true);
                spriteEffectType.spriteName = GetEffectImageName_HitResultType();
                spriteEffectType.color = GetNumberColor_HitResultType();
            }
            else
            {
                spriteEffectType.gameObject.SetActive(false);
            }

            // When no digits are shown, the effect image moves to the origin; otherwise it goes to
            // orginDamageEffectPos beside the number.
            spriteEffectType.transform.localPosition = (digits > 0) ? orginDamageEffectPos : Vector3.zero;
        }
    }

    protected override void OnUpdateSize()
    {
        base.OnUpdateSize();
        // Uniform scale taken from the font size; with the 0.025 set in OnInit, a _fontSize of 40
        // gives a scale of 1.
        _transform.localScale = new Vector3(_fontSize * _adjustScale, _fontSize * _adjustScale, _fontSize * _adjustScale);
    }

    private string GetNumberImageName_HitResultType()
    {

        // The default label shares the Normal case, so every hit result, heal included, uses
        // numberNormal_SpriteName as the digit prefix; only the color changes with the type.
        switch (_hitResultType)
        {
            default:
            case HitResultType.Normal:
                return numberNormal_SpriteName;
        }
    }

    private Color GetNumberColor_HitResultType()
    {
        // Special and Critical share the critical color; any result not listed here, such as Miss
        // or Block, falls through to white.
        switch (_hitResultType)
        {
            case HitResultType.Normal:
                return numberNormal_Color;
            case HitResultType.Strong:
                return numberStrong_Color;
            case HitResultType.Special:
                return numberCritical_Color;
            case HitResultType.Critical:
                return numberCritical_Color;
            case HitResultType.Heal:
                return numberHeal_Color;
        }

        return Color.white;
    }

    private string GetEffectImageName_HitResultType()
    {
        // Returns an empty name for results that have no effect image. OnShow asks for a name only
        // when IsEffect is true, and both switches cover the same three results.
        switch(_hitResultType)
        {
            case HitResultType.Critical:
                return imageCriticalName;
            case HitResultType.Miss:
                return imageMisskName;
            case HitResultType.Block:
                return imageBlockName;
        }

        return string.Empty;
    }

    private bool IsEffect()
    {
        switch(_hitResultType)
        {
            case HitResultType.Critical:
            case HitResultType.Miss:
            case HitResultType.Block:
                return true;
        }

        return false;
    }
}
