/*
 * Holds inspector-set UI colors and offsets in serializable config classes and exposes them
 * through static accessors. UIConfigManager's Awake calls Init on each config, which publishes
 * that object as the static instance. Until that happens the accessors return white or zero.
 */
using System;
using UnityEngine;

using ProjectA;
#region UIConfig_List
[Serializable]
public class UIConfig_List
{
    #region Variables
    public float mOffsetHeight;

    public Color colorMy        = Color.white;
    public Color color1         = Color.white;
    public Color color2         = Color.white;

    public Color colorMy_Left   = Color.white;
    public Color color1_Left    = Color.white;
    public Color color2_Left    = Color.white;

    #endregion Variables

    //--------------------------------------------
    #region Methods
    public static UIConfig_List instance = null;

    public void Init()
    {
        instance = this;
    }


    /// <summary>
    /// Returns 0 until Init has published an instance.
    /// </summary>
    public static float offsetHeight { get { return (instance != null ? instance.mOffsetHeight : 0); } }

    public static Color myColor { get { return (instance != null ? instance.colorMy : Color.white); } }

    public static Color myColorLeft { get { return (instance != null ? instance.colorMy_Left : Color.white); } }

    public static Color GetLeftBgColor(int index)
    {
        if (instance == null)
            return Color.white;

        // Rows alternate by index parity: 0, 2, 4 use color1_Left and odd indexes use color2_Left;
        // a negative odd index gives -1 from % in C# and so also takes the second color.
        return (index % 2 == 0 ? instance.color1_Left : instance.color2_Left);
    }

    public static Color GetBgColor(int index)
    {
        if (instance == null)
            return Color.white;

        // Same even and odd alternation, for the non-left row colors.
        return (index % 2 == 0 ? instance.color1 : instance.color2);
    }

    #endregion // Methods
}
#endregion // UIConfig_List

#region UIConfig_CastleDefense
[Serializable]
public class UnitSkillColor
{
    public Color colorDesc     = Color.white;
    public Color colorLevel    = Color.white;
    public Color colorIconTop  = Color.white;
    public Color colorIconBottom = Color.white;
}
[Serializable]
public class UIConfig_CastleDefense
{
    #region Variables
    /// <summary>
    /// These stay null unless set through serialization.
    /// </summary>
    public UnitSkillColor skillEmpty        = null;
    public UnitSkillColor skillActive       = null;
    public UnitSkillColor skillDeactive     = null;

    public Color colorUnitGrade_Normal     = Color.white;
    public Color colorUnitGrade_Rare       = Color.white;
    public Color colorUnitGrade_Legend     = Color.white;

    public Color colorUnitGradeName_Normal = Color.white;
    public Color colorUnitGradeName_Rare   = Color.white;
    public Color colorUnitGradeName_Legend = Color.white;
    #endregion Variables

    //--------------------------------------------
    #region Methods
    public static UIConfig_CastleDefense instance = null;

    public void Init()
    {
        instance = this;
    }

    public static Color GetUnitGradeColor(DefUnitGradeType gradeType)
    {
        if (instance == null)
            return Color.white;

        // Grades other than the three listed fall back to the normal grade color.
        switch (gradeType)
        {
            case DefUnitGradeType.Normal:
                return instance.colorUnitGrade_Normal;
            case DefUnitGradeType.Rare:
                return instance.colorUnitGrade_Rare;
            case DefUnitGradeType.Legend:
                return instance.colorUnitGrade_Legend;
        }

        return instance.colorUnitGrade_Normal;
    }

    public static Color GetUnitGradeNameColor(DefUnitGradeType gradeType)
    {
        if (instance == null)
            return Color.white;

        switch (gradeType)
        {
            case DefUnitGradeType.Normal:
                return instance.colorUnitGradeName_Normal;
            case DefUnitGradeType.Rare:
                return instance.colorUnitGradeName_Rare;
            case DefUnitGradeType.Legend:
                return instance.colorUnitGradeName_Legend;
        }

        return instance.colorUnitGrade_Normal;
    }
    #endregion // Methods
}
#endregion // UIConfig_CastleDefense

public class UIConfigManager : Singleton<UIConfigManager>
{
    #region Variables
	public UIConfig_List configList;
    public UIConfig_CastleDefense configCastleDefense;
    #endregion Variables

    //--------------------------------------------
    #region MonoBehavior
    protected override void Awake()
    {
        base.Awake();
        // A duplicate manager stops here, so only the singleton publishes its configs as the
        // static instances.
        if (this != Singleton<UIConfigManager>.Instance)
        {
            return;
        }

		// Both configs need to be assigned in the inspector; these calls are what make the static
		// accessors return configured values.
		configList.Init();
        configCastleDefense.Init();
    }
    #endregion
}
