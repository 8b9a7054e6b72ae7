/*
 * Draws numbers as rows of sprites cloned from template sprites, one sprite per character, under a
 * given parent transform. CreateImageNumber formats the value into strNumbers through
 * MakeStrNumber. CreateNumber then builds or recycles one sprite per character into _childArray,
 * and AlignNumber lays them out left to right and shifts them for the alignment. strNumbers and
 * _childArray are shared between these steps, so they must run in that order within one call. With
 * reuse on, sprites are pooled per parent: ResetReuseSprite hides the ones in use and queues them,
 * and CreateSprite takes from that queue before cloning. CreateImageNumberSprite_Rome is a
 * separate path that places roman numeral sprites right to left and clones a new sprite every
 * time.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_ImageNumFont : UIBase
{	
	/// <summary>
	/// After layout the first sprite's center is at x 0; Right shifts the row so the last sprite's
	/// center is at 0, Center puts the midpoint between the first and last centers at 0, and Left
	/// leaves it as laid out.
	/// </summary>
	public enum AlignType
	{
		Right = 0,
		Left,
		Center,
	}
	
	/// <summary>
	/// Prefix of digit sprite names: a character c becomes prefix + c + "_Img", so prefix "Num" and
	/// '7' give "Num7_Img".
	/// </summary>
	public string basisNumSpriteName;
	public UISprite			basisNumSprite = null;
	/// <summary>
	/// Subtracted from each gap between neighbouring sprites, so a positive value pulls them closer
	/// together.
	/// </summary>
	public float			basisNumBetweenFactor;
	public UISprite			basisCommaSprite = null;
	public float 			basisCommaBetweenFactor;
	public UISprite			basisDecimalPointSprite = null;
	public float 			basisDecimalPointBetweenFactor;
	public AlignType		alignType = AlignType.Right;

	/// <summary>
	/// Right edge of the last sprite, measured from the first sprite's center before the alignment
	/// shift; GetWidth returns it.
	/// </summary>
	float _width = 0.0f;

	/// <summary>
	/// Per parent: the first dictionary holds sprites currently shown, the second holds hidden ones
	/// ready to reuse; both are filled only by reuse calls and the clear methods.
	/// </summary>
	Dictionary<Transform, Queue<UISprite>> _dicTransUsingSprite = new Dictionary<Transform, Queue<UISprite>>();
	Dictionary<Transform, Queue<UISprite>> _dicTransReuseSprite = new Dictionary<Transform, Queue<UISprite>>();

	/// <summary>
	/// Sprites from the latest create call, in character order; AlignNumber pairs entry i with
	/// strNumbers[i].
	/// </summary>
	List<UISprite> _childArray = new List<UISprite>();
	string strNumbers = string.Empty;

	/// <summary>
	/// 이미지 숫자 생성
	/// </summary>
	/// <param name="number">Number.</param>
	/// <param name="numberParent">Number parent.</param>
	/// <param name="format">Format.</param>
	/// <param name="reuse">If set to <c>true</c> reuse.</param>
	public void CreateImageNumber(int number, Transform numberParent, ESFormatType format = ESFormatType.Default, bool reuse = false)
	{	
		strNumbers = MakeStrNumber(format, number);
		CreateNumber(numberParent, reuse);
		AlignNumber();
	}
	public void CreateImageNumber_Float(float number, Transform numberParent, ESFormatType format = ESFormatType.Default, bool reuse = false)
	{	
		strNumbers = MakeStrNumber(format, number);
		CreateNumber(numberParent, reuse);
		AlignNumber();
	}

	/// <summary>
	/// 이미지 숫자 제거
	/// </summary>
	/// <param name="transform">Transform.</param>
	public void ClaerImageFont( Transform transform )
	{
		Queue<UISprite> usingSpriteQueue = null;
		Queue<UISprite> reuseSpriteQueue = null;

		ResetReuseSprite(transform, out usingSpriteQueue, out reuseSpriteQueue);
	}
	/// <summary>
	/// 모든 Transform에 대해 이미지 숫들을 제거
	/// </summary>
	public void ClaerImageFont()
	{
		// Every key here already exists in the using dictionary, so ResetReuseSprite adds only to
		// the reuse dictionary and the enumerated dictionary is not changed.
		foreach( KeyValuePair<Transform, Queue<UISprite>> pair in _dicTransUsingSprite )
		{
			Queue<UISprite> usingSpriteQueue = null;
			Queue<UISprite> reuseSpriteQueue = null;

			ResetReuseSprite( pair.Key, out usingSpriteQueue, out reuseSpriteQueue );
		}
	}

	/// <summary>
	/// Numbers the parent에 있는 Sprite 들을 0으로 초기화
	/// </summary>
	/// <param name="numberParent">Number parent.</param>
	/// <param name="usingSpriteQueue">Using sprite queue.</param>
	/// <param name="reuseSpriteQueue">Reuse sprite queue.</param>
	public void ResetReuseSprite(Transform numberParent, out Queue<UISprite> usingSpriteQueue, out Queue<UISprite> reuseSpriteQueue)
	{
		// Creates empty queues on first use of a parent; the queues are returned so CreateNumber
		// can fill the same ones.
		if( false == _dicTransUsingSprite.TryGetValue(numberParent, out usingSpriteQueue) )
		{
			usingSpriteQueue = new Queue<UISprite>();
			_dicTransUsingSprite.Add(numberParent, usingSpriteQueue);			
		}

		if( false == _dicTransReuseSprite.TryGetValue(numberParent, out reuseSpriteQueue) )
		{
			reuseSpriteQueue = new Queue<UISprite>();
			_dicTransReuseSprite.Add(numberParent, reuseSpriteQueue);
		}

		// Sprites are deactivated, not destroyed, and stay under the parent until CreateSprite
		// hands them out again.
		foreach( UISprite sprite in usingSpriteQueue )
		{
			sprite.gameObject.SetActive(false);
			reuseSpriteQueue.Enqueue(sprite);
		}	
		usingSpriteQueue.Clear();
	}

	private void CreateNumber(Transform numberParent, bool reuse)
	{
		if(null == basisNumSprite)
			return;

		if(null == numberParent)
			return;

		if( basisNumSprite != null )
		{	
			// The template is hidden so that only its clones show.
			basisNumSprite.gameObject.SetActive(false);
		}

		UISprite numberParentSprite = numberParent.GetComponent<UISprite>();
		// The parent's own sprite is turned off so that only the number sprites are visible under
		// it.
		if( numberParentSprite != null && numberParentSprite.enabled == true )
		{
			numberParentSprite.enabled = false;
		}

		Queue<UISprite> usingSpriteQueue = null;
		Queue<UISprite> reuseSpriteQueue = null;
		
		// Without reuse, reuseSpriteQueue stays null, so every character gets a fresh clone and
		// sprites from earlier calls stay under the parent.
		if(reuse)
			ResetReuseSprite(numberParent, out usingSpriteQueue, out reuseSpriteQueue);
		
		_childArray.Clear();
		for(int i = 0; i < strNumbers.Length; ++i)
		{
			string numberSpriteName = string.Empty;
			UISprite numberSprite = null;
			
			// A comma or point uses its own template only when that template is set; otherwise it
			// falls to the digit branch and the name becomes prefix + "," + "_Img".
			if( strNumbers[i].Equals(',') == true && null != basisCommaSprite )  //콤마
			{
                numberSprite = CreateSprite(reuseSpriteQueue, basisCommaSprite);
                numberSprite.spriteName = basisCommaSprite.spriteName;
			}
			else if( strNumbers[i].Equals('.') == true && null != basisDecimalPointSprite )    //소수점
			{				
                numberSprite = CreateSprite(reuseSpriteQueue, basisDecimalPointSprite);
                numberSprite.spriteName = basisDecimalPointSprite.spriteName;
			}
			else
			{
				numberSpriteName = basisNumSpriteName + strNumbers[i].ToString() + "_Img";
                numberSprite = CreateSprite(reuseSpriteQueue, basisNumSprite);
                numberSprite.spriteName = numberSpriteName;
			}

			// Each sprite is reparented and reset to the parent's origin with identity rotation
			// and unit scale; MakePixelPerfect sizes it from its sprite so AlignNumber gets the
			// right width.
			numberSprite.transform.parent = numberParent;
			numberSprite.MakePixelPerfect();
			numberSprite.transform.localPosition = Vector3.zero;
			numberSprite.transform.localRotation = Quaternion.identity;
			numberSprite.transform.localScale = Vector3.one;
			numberSprite.gameObject.SetActive(true);
			
			_childArray.Add(numberSprite);
		}

		// Sprites are recorded as in use only after all are made, so the next reuse call hides
		// exactly this set.
		if(reuse)
		{
			for(int i = 0; i < _childArray.Count; ++i)
				usingSpriteQueue.Enqueue(_childArray[i]);
		}
	}

	/// <summary>
	/// Each center is placed at the previous right edge plus half its own width minus its gap
	/// factor. For "1,2" with widths 20, 8, 20, digit factor 2 and comma factor 4, the centers are
	/// 0, 10 and 20, and _width is 30. Right alignment then shifts the centers to -20, -10 and 0.
	/// </summary>
	private void AlignNumber()
	{
		float position_x = 0f;
		float position_y = 0f;
		bool bFindCommaDotOrCommaDot = false;
		float beetweenFactor =  0f;
		float reserveBetweenFactor = 0f;
		// Stops at the shorter of strNumbers and _childArray, so a mismatched _childArray is never
		// indexed past its end.
		for(int i = 0, iCount = (strNumbers.Length < _childArray.Count ? strNumbers.Length: _childArray.Count); i < iCount; ++i)
		{
			UISprite child = _childArray[i];
			Transform transform = child.transform;

			if( strNumbers[i].Equals(',') == true && null != basisCommaSprite )
			{
				bFindCommaDotOrCommaDot = true;
				beetweenFactor = basisCommaBetweenFactor;
				reserveBetweenFactor = basisCommaBetweenFactor;
				position_y = basisCommaSprite.transform.localPosition.y;
				
			}
			else if( strNumbers[i].Equals('.') == true && null != basisDecimalPointSprite )   //소수점
			{
				bFindCommaDotOrCommaDot = true;
				beetweenFactor = basisDecimalPointBetweenFactor;				
				reserveBetweenFactor = basisDecimalPointBetweenFactor;
				position_y = basisDecimalPointSprite.transform.localPosition.y;
			}
			else
			{
				// A digit right after a comma or point keeps that separator's factor for its own
				// gap; later digits return to basisNumBetweenFactor.
				if(bFindCommaDotOrCommaDot == true)
				{
					bFindCommaDotOrCommaDot = false;
					beetweenFactor = reserveBetweenFactor;
				}
				else
				{
					beetweenFactor = basisNumBetweenFactor;
				}                    
				                    
				// Digits sit at y 0, while commas and points take the y of their template.
				position_y = 0.0f;
			}

			if(i != 0)
				position_x += child.width*0.5f - beetweenFactor;

			transform.localPosition = new Vector3(position_x, position_y);
			position_x += child.width*0.5f;
			_width = position_x + beetweenFactor;
		}
		// The loop adds one gap factor past the last sprite; subtracting it leaves _width at the
		// last sprite's right edge.
		_width -= beetweenFactor;

		if(alignType != AlignType.Left)
		{
			GameObject firtSprite = _childArray[0].gameObject;
			GameObject lastSprite = _childArray[_childArray.Count-1].gameObject;
			
			// This is the distance between the first and last centers, so half-widths of the end
			// sprites are excluded, and any y difference between them is included.
			float totalWidth = Vector3.Distance(firtSprite.transform.localPosition, lastSprite.transform.localPosition);
			
			switch(alignType)
			{
			case AlignType.Center:
				position_x = -totalWidth * 0.5f;	break;
			case AlignType.Right:
				position_x = -totalWidth;	break;
			}
			
			foreach(UISprite sprite in _childArray)
			{
				Vector3 tempPos = sprite.gameObject.transform.localPosition;
				tempPos.x += position_x;
				sprite.transform.localPosition = tempPos;
			}
		}
	}
	
	/// <summary>
	/// 로마 숫자 이미지 생성
	/// </summary>
	/// <param name="number">Number.</param>
	/// <param name="numberParent">Number parent.</param>
	/// <param name="removeChild">If set to <c>true</c> remove child.</param>
	public void CreateImageNumberSprite_Rome(int number, Transform numberParent, bool removeChild = false)
	{
		if(basisNumSprite == null)
			return;
		
		if(numberParent == null)
			return;
		
		basisNumSprite.gameObject.SetActive(false);
		
		UISprite numberParentSprite = numberParent.GetComponent<UISprite>();
		if( numberParentSprite != null && numberParentSprite.enabled == true )
		{
			numberParentSprite.enabled = false;
		}
		
		var convertStrNum = NumConvert.ArabToRome(number);
		var validCount = 0;
		var position_x = 0f;
		var position = Vector3.zero;
		
		switch(alignType)
		{
		case AlignType.Right: 	position_x = 0f; break;
		case AlignType.Left: 	basisNumSprite.spriteName = basisNumSpriteName + 0.ToString() + "_Img";
				    			basisNumSprite.MakePixelPerfect();
								position_x = (basisNumSprite.width - basisNumBetweenFactor) * (convertStrNum.Length-1); break;
		case AlignType.Center: 	basisNumSprite.spriteName = basisNumSpriteName + 0.ToString() + "_Img";
								basisNumSprite.MakePixelPerfect();
								position_x = (basisNumSprite.width - basisNumBetweenFactor) * (convertStrNum.Length-1) / 2f; break;
		}

		var beforeWidth = 1f;
		for(var i = convertStrNum.Length - 1; i >= 0; --i)
		{
			validCount++;

			var spriteName = basisNumSpriteName + convertStrNum[i].ToString() + "_Img";
			var numberSprite = GameObject.Instantiate(basisNumSprite) as UISprite;
			numberSprite.transform.parent = numberParent;
			numberSprite.spriteName = spriteName;
			numberSprite.MakePixelPerfect();
			
			if(i != convertStrNum.Length - 1)
				position_x -= (numberSprite.width - beforeWidth - basisNumBetweenFactor);

			// After an 'I', the next step is shortened by 20% of the I's width; after any other
			// numeral, it is not shortened.
			beforeWidth = object.Equals(convertStrNum[i], 'I') ? numberSprite.width*0.2f : 0;
			position.x = position_x;
			
			numberSprite.transform.localPosition = position;
			numberSprite.transform.localScale = Vector3.one;
			numberSprite.gameObject.SetActive(true);
			
			_childArray.Add(numberSprite);
		}
	}
	
	/// <summary>
	/// Uses string.Format with the current culture, while CreateNumber recognises only ',' and '.'.
	/// Comma formats 1234567 as "1,234,567". The "0,0" patterns force at least two integer digits,
	/// so 5 gives "05" with Comma_DecimalPoint1, but "5" with Comma. DecimalPoint1 turns 2.46 into
	/// "2.5" and 2.0 into "2".
	/// </summary>
	public string MakeStrNumber(ESFormatType type, object arg)
	{
		string strNumber = string.Empty;
		
		switch(type)
		{
		case ESFormatType.Comma:				strNumber = string.Format( "{0:#,0}", arg );	break;
		case ESFormatType.Comma_DecimalPoint1:	strNumber = string.Format( "{0:0,0.#}", arg );	break;
		case ESFormatType.Comma_DecimalPoint2:	strNumber = string.Format( "{0:0,0.##}", arg );	break;
		case ESFormatType.DecimalPoint1:		strNumber = string.Format( "{0:0.#}", arg );	break;
		case ESFormatType.DecimalPoint2:		strNumber = string.Format( "{0:0.##}", arg );	break;
		default:								strNumber = string.Format("{0}", arg);			break;
		}
		
		return strNumber;
	}

	/// <summary>
	/// A pooled sprite may have been cloned from a different template, such as a comma reused for a
	/// digit, so callers always set spriteName and call MakePixelPerfect afterwards.
	/// </summary>
	private UISprite CreateSprite(Queue<UISprite> reuseSpriteQueue, UISprite orginal)
	{
		UISprite createSprite = null;
		if (null != reuseSpriteQueue)
		{
			if(reuseSpriteQueue.Count > 0)
				createSprite = reuseSpriteQueue.Dequeue();
			else
				createSprite = GameObject.Instantiate(orginal) as UISprite;
		}
		else
		{
			createSprite = GameObject.Instantiate(orginal) as UISprite;
		}
		return createSprite;
	}

	/// <summary>
	/// Valid after CreateImageNumber; the roman numeral path does not update it.
	/// </summary>
	public float GetWidth()
	{
		return _width;
	}
}
