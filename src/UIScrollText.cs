/*
 * Scrolls a multi-line UILabel one line at a time through a view of visibleLineCount lines, using
 * Down and Up buttons. After each label fill, OnLabelUpdated recounts the lines from height /
 * fontSize, resets the scroll when the text has changed, offsets multi-line text by half a font
 * size, and sets which buttons show. OnDescriptionScrollDown and OnDescriptionScrollUp step
 * _scrollDesc, flip _downMode at the ends, and move the label either through a Translate component
 * or instantly. With _downMode, only one button shows at a time: the text is scrolled all the way
 * down, then all the way back up.
 */
using UnityEngine;

public class UIScrollText : MonoBehaviour
{
    public UILabel labelDescription;

    public UIButton buttonDescriptionDown;
    public UIButton buttonDescriptionUp;
    
    public int visibleLineCount;

    /// <summary>
    /// Number of lines scrolled past. 0 is the top.
    /// </summary>
    private int _scrollDesc;

    private bool _downMode = true;
    private int _descLineCount;
    private Vector3 _labelDescBasePos;
    private string _prevText;
    public float translateSpeed = 50;

    private Translate _translate;

    void Awake()
    {
        // Every offset is added to this position captured at Awake, so scroll positions never
        // drift.
        _labelDescBasePos = labelDescription.transform.localPosition;
        _prevText = labelDescription.text;
        // The label raises onPostFill after regenerating its geometry, so line count and buttons
        // follow every text or size change.
        labelDescription.onPostFill += OnLabelUpdated;
        _translate = (this.labelDescription.GetComponent<Translate>());
    }

    private void OnLabelUpdated(UIWidget widget, int bufferOffset, BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols)
    {
        if (!_prevText.Equals(labelDescription.text))
        {
            _scrollDesc = 0;
            _downMode = true;
        }
        _prevText = labelDescription.text;

        // Example: height 96 and fontSize 24 give 4 lines.
        _descLineCount = (int)((float)labelDescription.height / (float)labelDescription.fontSize + float.Epsilon);   //int형 버림을 완화해줌
        if (1 < _descLineCount)
        {
            // Moves multi-line labels up half a font size, the same offset the scroll methods use
            // at _scrollDesc 0.
            labelDescription.transform.localPosition = _labelDescBasePos + new Vector3(0f, labelDescription.finalFontSize / 2f, 0f);
        }
        else
        {
            labelDescription.transform.localPosition = _labelDescBasePos;
        }

        // Down shows only when the text has more lines than the view, the label is not scrolled to
        // the end, and the label is in down mode. Up shows only when the label is scrolled past
        // the top and in up mode.
        this.buttonDescriptionDown.gameObject.SetActive(visibleLineCount < _descLineCount && _scrollDesc < _descLineCount - 2 && _downMode);
        this.buttonDescriptionUp.gameObject.SetActive(visibleLineCount < _descLineCount && _scrollDesc > 0 && !_downMode);
    }

    public void OnDescriptionScrollDown()
    {
        // Single-line text has nothing to scroll.
        if (_descLineCount == 1) return;

        // Example: 5 lines with 3 visible allow at most 2 scrolled lines. After two presses
        // _scrollDesc is 2, _downMode becomes false, Down hides and Up shows.
        if (_scrollDesc < _descLineCount - this.visibleLineCount)
        {
            _scrollDesc++;
        }
        if (_scrollDesc >= _descLineCount - visibleLineCount)
        {
            _downMode = false;
        }
        this.buttonDescriptionDown.gameObject.SetActive(visibleLineCount < _descLineCount && _scrollDesc < _descLineCount - visibleLineCount && _downMode);
        this.buttonDescriptionUp.gameObject.SetActive(visibleLineCount < _descLineCount && _scrollDesc > 0 && !_downMode);

        if (null != _translate)
        {
            // Target offset is half a font size plus one font size per scrolled line. For example,
            // finalFontSize 20 with _scrollDesc 2 puts the label 50 above its base.
            _translate.Init(labelDescription.transform, _labelDescBasePos + new Vector3(0f, labelDescription.finalFontSize / 2f + labelDescription.finalFontSize * _scrollDesc, 0f), translateSpeed, true, false, 2f);
        }
        else
        {
            labelDescription.transform.localPosition = _labelDescBasePos + new Vector3(0f, labelDescription.finalFontSize / 2f + labelDescription.finalFontSize * _scrollDesc, 0f);
        }
    }

    public void OnDescriptionScrollUp()
    {
        if (_descLineCount == 1) return;

        if (0 < _scrollDesc)
        {
            _scrollDesc--;
        }
        // Reaching the top switches back to down mode, so Up hides and Down shows again.
        if (_scrollDesc == 0)
        {
            _downMode = true;
        }
        this.buttonDescriptionDown.gameObject.SetActive(visibleLineCount < _descLineCount && _scrollDesc < _descLineCount - visibleLineCount && _downMode);
        this.buttonDescriptionUp.gameObject.SetActive(visibleLineCount < _descLineCount && _scrollDesc > 0 && !_downMode);

        if (null != _translate)
        {
            _translate.Init(labelDescription.transform, _labelDescBasePos + new Vector3(0f, labelDescription.finalFontSize / 2f + labelDescription.finalFontSize * _scrollDesc, 0f), translateSpeed, true, false, 2f);
        }
        else
        {
            labelDescription.transform.localPosition = _labelDescBasePos + new Vector3(0f, labelDescription.finalFontSize / 2f + labelDescription.finalFontSize * _scrollDesc, 0f);
        }
    }
}
