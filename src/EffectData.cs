/*
 * Parses effect rows: a file name, a usage mode, a move type and a tint that is either a named
 * type or a custom RGB colour.
 */
using System;
using UnityEngine;
using System.Globalization;

public class EffectData : BaseData
{
	public string				fileName;
	public EffectUsingMode		mode;
	public EffectMoveType		moveType;

	public EffectTintColorType	tintColorType;
	public Color				tintColor;

	public override bool CSV_Parser ( string[] headers, string[] inputData, int lineCount )
	{
		for (int k = 0; k < headers.Length; k++)
		{
			// Columns with no case below are ignored, not failed.
			switch (headers[k])
			{
				case "id": id = int.Parse(inputData[k]); break;
				case "filename": fileName = inputData[k]; break;
				case "mode": mode = (EffectUsingMode)System.Enum.Parse(typeof(EffectUsingMode), inputData[k]); break;
				case "move": moveType = (EffectMoveType)System.Enum.Parse(typeof(EffectMoveType), inputData[k]); break;
				// Falls back to "r,g,b" when Enum.Parse rejects the name. Each part is divided by
				// 255, so "255,128,0" gives about (1, 0.502, 0) with alpha 1 and type CustomColor.
				// A rejected name with no comma is rethrown, wrapped.
				case "tintcolor":
					try
					{
						tintColorType = (EffectTintColorType)System.Enum.Parse(typeof(EffectTintColorType), inputData[k]);
					}
					catch(ArgumentException ex)
					{
						if (!inputData[k].Contains(","))
						{
							throw new Exception("Effect Color Type Load Error", ex);
						}

						string[] rgb = inputData[k].Split(',');

						tintColorType	= EffectTintColorType.CustomColor;
						tintColor		= new Color(float.Parse(rgb[0], CultureInfo.InvariantCulture)/255, float.Parse(rgb[1], CultureInfo.InvariantCulture)/255, float.Parse(rgb[2], CultureInfo.InvariantCulture)/255, 1.0f);
					}

				break;
			}
		}

		return true;
	}
}
