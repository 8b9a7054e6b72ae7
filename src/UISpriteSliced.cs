/*
 * Gives a sprite a horizontal fill that respects nine-slice borders. In Filled mode it reports a
 * zero border and builds the mesh itself from the sprite's outer and inner texture rectangles;
 * every other mode falls back to the base sprite. SlicedFill splits fillAmount across the left
 * border, center and right border columns, and each column grows only up to its own share, so
 * corners keep their proportions instead of stretching. Rows always use the full border heights,
 * and a column with a zero ratio emits no quads.
 */
using UnityEngine;

public class UISpriteSliced : UISprite
{
    public override Vector4 border
    {
        get
        {
            if (type == UIBasicSprite.Type.Filled)
            {
                return Vector4.zero;
            }
            return base.border;
        }
    }

	protected void SlicedFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols, Rect mOuterUV, Rect mInnerUV)
    {
        // Reads base.border directly, because this class's border property reports zero in Filled
        // mode, which is exactly when this method runs.
        Vector4 drawingBorder = base.border * pixelSize;
        Color32 drawingColor = (Color32)this.drawingColor;
        Vector4 drawingDimensions = this.drawingDimensions;


		float fillamount = fillAmount;
		// A left or right border width of zero would divide by zero here, so such a column gets
		// a ratio of zero.
		float left     = drawingBorder.x / this.mWidth;
        float right    = drawingBorder.z / this.mWidth;
        // These are each column's share of the width, e.g. width 200 with borders 20 and 20 gives
        // left 0.1, right 0.1 and center 0.8.
        float center   = 1.0f - (left + right);

        // With those shares and fillAmount 0.5: the left ratio clamps to 1, the center ratio is
        // (0.5-0.1)/0.8 = 0.5, and the right ratio is negative and clamps to 0, so the right
        // column is skipped.
        float[] ratios = new float[] { left > 0 ? Mathf.Clamp01(fillamount / left) : 0f,
                                        Mathf.Clamp01((fillamount - left) / center), 
                                        right > 0 ? Mathf.Clamp01((fillamount - left - center) / right) : 0f};

		// Index 1 moves right by the filled part of the left border, index 2 by the filled part of
		// the center, and index 3 sits at the right edge minus the unfilled part of the right
		// border.
		mTempPos[0].x = drawingDimensions.x;
		mTempPos[1].x = drawingDimensions.x + drawingBorder.x * ratios[0];
        mTempPos[2].x = mTempPos[1].x + (drawingDimensions.z - drawingDimensions.x - drawingBorder.x - drawingBorder.z) * ratios[1];
        mTempPos[3].x = drawingDimensions.z - drawingBorder.z * (1.0f - ratios[2]);

        mTempUVs[0].x = mOuterUV.xMin;
        mTempUVs[1].x = mOuterUV.xMin + (mInnerUV.xMin - mOuterUV.xMin) * ratios[0];
        // This stays at the inner edge whatever ratios[1] is, so a partly filled center maps the
        // whole middle strip onto the shorter width.
        mTempUVs[2].x = mInnerUV.xMax;
        mTempUVs[3].x = mInnerUV.xMax + (mOuterUV.xMax - mInnerUV.xMax) * ratios[2];

        // Vertical
		mTempPos[0].y = drawingDimensions.y;
        mTempPos[3].y = drawingDimensions.w;
		mTempPos[1].y = mTempPos[0].y + drawingBorder.y;
        mTempPos[2].y = mTempPos[3].y - drawingBorder.w;

        mTempUVs[0].y = mOuterUV.yMin;
        mTempUVs[1].y = mInnerUV.yMin;
        mTempUVs[2].y = mInnerUV.yMax;
        mTempUVs[3].y = mOuterUV.yMax;

		// The outer loop walks columns (i picks x) and the inner loop walks rows (j picks y); the
		// indices plus one give the opposite corner of each quad.
		for(int i = 0 ; i < 3 ; i++)
		{
			if(ratios[i] <= 0) 
			{
				continue;
			}

			int y0 = i + 1;
			
			for(int j = 0 ; j < 3 ; j++)
			{
				// With an invisible center only the middle cell is dropped, so the frame still
				// draws.
				if(centerType == AdvancedType.Invisible && i == 1 && j == 1)
				{
					continue;
				}

				int x0 = j + 1;
				
				// Four corners per quad, in bottom-left, top-left, top-right, bottom-right order,
				// matched one to one by the UVs and colors below.
				verts.Add(new Vector3(mTempPos[i].x, mTempPos[j].y));
				verts.Add(new Vector3(mTempPos[i].x, mTempPos[x0].y));
				verts.Add(new Vector3(mTempPos[y0].x, mTempPos[x0].y));
				verts.Add(new Vector3(mTempPos[y0].x, mTempPos[j].y));
				
				uvs.Add(new Vector2(mTempUVs[i].x, mTempUVs[j].y));
				uvs.Add(new Vector2(mTempUVs[i].x, mTempUVs[x0].y));
				uvs.Add(new Vector2(mTempUVs[y0].x, mTempUVs[x0].y));
				uvs.Add(new Vector2(mTempUVs[y0].x, mTempUVs[j].y));
				
				cols.Add(drawingColor);
				cols.Add(drawingColor);
				cols.Add(drawingColor);
				cols.Add(drawingColor);
			}

		}
    }

	public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols)
	{
		if (type == Type.Filled)
		{
			var tex = mainTexture;
			
		    if (tex == null) 
			{
				return;
			}

			// Looks up the sprite in the atlas on first use and caches it; nothing is drawn if the
			// texture or the sprite is missing.
			if (mSprite == null)
			{
				mSprite = atlas.GetSprite(spriteName);
			}
			if (mSprite == null)
			{
				return;
			}

			var outer = new Rect(mSprite.x, mSprite.y, mSprite.width, mSprite.height);
			// The inner rect removes the four border widths. Both rects are then turned into 0 to
			// 1 texture coordinates.
			var inner = new Rect(mSprite.x + mSprite.borderLeft, mSprite.y + mSprite.borderTop, 
			                     mSprite.width - mSprite.borderLeft - mSprite.borderRight, 
			                     mSprite.height - mSprite.borderBottom - mSprite.borderTop);

			outer = NGUIMath.ConvertToTexCoords(outer, tex.width, tex.height);
			inner = NGUIMath.ConvertToTexCoords(inner, tex.width, tex.height);

			// The starting vertex count lets onPostFill work only on the vertices this fill adds.
			int verticesStartPos = verts.size;

			SlicedFill(verts, uvs, cols, outer, inner);

			if (onPostFill != null)
			{
				onPostFill(this, verticesStartPos, verts, uvs, cols);
			}
		}
		else
		{
			base.OnFill(verts, uvs, cols);
		}
	}
}
