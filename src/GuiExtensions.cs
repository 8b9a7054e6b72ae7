/*
 * Wraps IMGUI layout groups as delegates that open a group, run the supplied drawing actions and
 * close it, so Begin and End calls stay paired; they are meant to be called from OnGUI.
 */
using System;
using UnityEngine;

public static class GuiExtensions
{

  public static Action<Action> Horizontal = horizontalBlockActions =>
  {
    GUILayout.BeginHorizontal();
    // ReSharper disable PossibleNullReferenceException
    horizontalBlockActions();
    // ReSharper restore PossibleNullReferenceException
    GUILayout.EndHorizontal();
  };

  public static Action<GUIStyle, Action> Vertical = (blockStyle, verticalBlockActions) =>
  {
    // A null style opens a default vertical group instead.
    if (ReferenceEquals(blockStyle, null))
    {
      GUILayout.BeginVertical();
    }
    else
    {
      GUILayout.BeginVertical(blockStyle);
    }

    // ReSharper disable PossibleNullReferenceException
    verticalBlockActions();
    // ReSharper restore PossibleNullReferenceException
    GUILayout.EndVertical();
  };
}
