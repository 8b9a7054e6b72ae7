/*
 * Shrinks a vertical list's clip region and background sprites to fit its content when there are
 * fewer rows than the clip holds, keeping the clip's top edge in place. Awake records the original
 * clip region, root position and each sprite's position and height. Every init callback from the
 * draggable panel recomputes from those originals, so repeated inits do not compound.
 */
using UnityEngine;

public class UIResizeDraggablePanel : MonoBehaviour {

    public UIPanel scrollPanel;
    public UIDraggablePanel draggablePanel;
    public UISprite[] spriteArray;
    public BoxCollider scrollCollider;
    public bool keepPosition = false;
    public Transform transformRoot;

    Vector4 _baseClipRegion;
    Vector3[] _positionArray;
    Vector3 _basePosition;

	// Use this for initialization
	void Awake ()
    {
        draggablePanel.OnInitCallback += OnInitDraggablePanel;

        _basePosition = transformRoot.localPosition;
        
        _baseClipRegion = scrollPanel.baseClipRegion;

        _positionArray = new Vector3[spriteArray.Length];
        for (int i = 0; i < _positionArray.Length; i++)
        {
            _positionArray[i] = spriteArray[i].transform.localPosition;
            // The z component of the stored position holds the sprite's original height, and it is
            // subtracted back out when the sprite is repositioned.
            _positionArray[i].z = spriteArray[i].height;
        }
    }

    void OnInitDraggablePanel()
    {
        if ( UIDraggablePanel.Arrangement.Vertical == draggablePanel.arrangement )
        {
            // Row count rounds up with a minimum of 1, e.g. 7 items at 3 per line
            // gives 3.
            int col = Mathf.Max( 1, Mathf.CeilToInt( (float)draggablePanel.ItemCount / maxCol ) );

            // Content height is the number of rows times the cell height plus padding.
            float itemSize = (draggablePanel.CellHeight + draggablePanel.CellPaddingHeight) * col;
            // This is the spare height. For example, a clip of 600 with 3 rows of 110 and softness
            // 20 gives 600 - 350 = 250, so the clip becomes 350 tall and its centre rises 125,
            // which keeps the top at +300.
            float height = _baseClipRegion.w - (itemSize + scrollPanel.clipSoftness.y);
            // The clip only shrinks when the content is shorter than it; otherwise the clip region
            // is left as it is.
            if (itemSize < _baseClipRegion.w)
            {
                scrollPanel.baseClipRegion = new Vector4(_baseClipRegion.x, _baseClipRegion.y + height / 2f, _baseClipRegion.z, (itemSize + scrollPanel.clipSoftness.y));
                for (int i = 0; i < spriteArray.Length; i++)
                {
                    // Each sprite rises by half the spare height and loses all of it from its
                    // height. The -z term cancels the height stored in z.
                    spriteArray[i].transform.localPosition = _positionArray[i] + new Vector3(0, height / 2f, -_positionArray[i].z);
                    spriteArray[i].height = (int)(_positionArray[i].z - height);
                }
            }

            if (false == keepPosition)
            {
                // A negative spare height means the content plus softness overflows the clip.
                // Unless keepPosition is set, the root then moves up by half the overflow.
                if (0f > height)
                {
                    transformRoot.localPosition = _basePosition - new Vector3(0, height / 2f, 0);
                }
            }
        }
    }

    int maxCol
    {
        get
        {
            if (UIDraggablePanel.Arrangement.Vertical == draggablePanel.arrangement)
            {
                return draggablePanel.ItemCountPerLine;
            }
            else
            {
                // In horizontal layout this is the number of columns that fit the clip width,
                // rounded up.
                return Mathf.CeilToInt ( ( scrollPanel.baseClipRegion.z / draggablePanel.CellWidth ) ); 
            }
        }
    }

    public int maxRow
    {
        get
        {
            if (UIDraggablePanel.Arrangement.Vertical == draggablePanel.arrangement)
            {
                // In vertical layout this is the number of rows that fit the clip height, rounded
                // up.
                return Mathf.CeilToInt ((scrollPanel.baseClipRegion.w / (draggablePanel.CellHeight + draggablePanel.CellPaddingHeight)));
            }
            else
            {
                return draggablePanel.ItemCountPerLine;
            }
        }
    }
}
