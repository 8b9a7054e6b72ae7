/*
 * Plays one scenario talk frame: a speaker's line with an optional character portrait, expression
 * overlay and blinking eyes, shown in the shared dialog UI. Load reads the frame from XML
 * attributes, swaps text ids for localized text and trims asset root prefixes from texture paths.
 * FrameBegin prepares the dialog, textures, blur and dissolves, and InitTalk splits the talk
 * string into an ordered token list (text runs, tap waits, clears, colour tags, alpha fades,
 * slide-in, auto-next) while it measures line wrapping in the label. Update then drives the
 * current token each frame and moves through the list with TokenDataComplete until TalkEnd marks
 * the frame done. Tap and touch calls skip ahead or speed up the tokens; with useStayTime set,
 * taps are ignored and pages advance on a timer instead.
 */
using UnityEngine;
using System.Xml;
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

[System.Serializable]
public class FrameDataTalk : FrameData
{
	public string			talkerName;					//<! 이름	
	public string			talk;						//<! 대사
	public int				talkTextId;					//<! 동 텍스트시 텍스트 아이디
	public int				talkerNameTextId;			//<! 이름 텍스트시 텍스트 아이디
	public ECharacterPosType	characterPosType 		= ECharacterPosType.Right;		//<! 캐릭터 위치
	public Texture2D 		characterImage;				//<! 캐릭터 이미지
	/// <summary>
	/// After Load this holds the path with a known asset root prefix removed; FrameBegin drops its
	/// last four characters before passing it to TextureManager.Load.
	/// </summary>
	public string			characterImageUrl;
	public Texture2D 		characterExpression;		//<! 표정 이미지
	public string			characterExpressionUrl;
	public bool				dissolve;					//<! 용해. (Appear)
	public float			dissolveTime = 0.2f;		//<! 용해 시간. (용해 시 적용 되는 시간)
	public bool				dissolveExpression;			//<! 용해. (Appear)
	public float			dissolveExpressionTime = 0.2f;	//<! 용해 시간. (용해 시 적용 되는 시간)
	/// <summary>
	/// Set only by Load, true when characterExpressionUrl is non-empty after reading the
	/// CharacterExp attribute.
	/// </summary>
	[HideInInspector]
	public bool				expression;					//<! 표정 존재하는지
	/// <summary>
	/// Load sets this from stayTime for format version 4 and later: true exactly when stayTime is
	/// not zero.
	/// </summary>
	public bool				useStayTime;			//<! 프레임 정지 시간 을 적용할지
	public float			stayTime;					//<! 프레임 정지 시간. (초)
	public bool				visibleWindow = true;		//<! 대화창 띄울지
	public bool				useCharacterTranslate;		//<! 케릭터 이동 효과를 쓸지
	public BlurData			blurData = new BlurData();	//<! 블러 데이터
	public AlphaData		alphaData = new AlphaData();//<! 알파값 데이터
	public Action			OnBeginUseStayTime;			//<! useStayTime이 true일때 실행 됨. 처음에 실행 됨.
	public Action			OnEndUseStayTime;			//<! useStayTime이 true일때 실행 됨. 마지막에 실행 됨.

	/// <summary>
	/// Per-character reveal delay in seconds; FrameBegin overwrites it from the dialog's
	/// TalkNextCharTime before InitTalk, and AddTokenTalk divides it by dialogueSpeedRate.
	/// </summary>
	private float			NextTime = 0.075f;
	/// <summary>
	/// Set when every token has run or the talk produced no tokens; from then on a tap or touch
	/// ends the frame.
	/// </summary>
	private bool			_isTalkComplete;
	/// <summary>
	/// Once true, Update returns false at once; TalkEnd, AutoNext and a tap or touch after
	/// completion set it.
	/// </summary>
	private bool			_isAllProcessed;
	private int				_talkIndex;
	/// <summary>
	/// Index of the next token to start, not of the current one; after the post-increment in
	/// FrameBegin the current token sits at _tokenDataIndex - 1.
	/// </summary>
	private int				_tokenDataIndex;
	private float			_elapsedStayTime;
	private float			_elapsedTime;
	private UIDissolve		_uiDissolve;
	private UIDissolve		_uiDissolveExpression;
	private UI_Dialog		_dialog;
	private TokenData		_currentTokenData;
	/// <summary>
	/// Resting position computed by InitCharacterImage; the translate token moves the new character
	/// here.
	/// </summary>
	private Vector3			_destPosCharacter = Vector3.zero;
	/// <summary>
	/// Off-screen target computed by InitTranslate for the previous speaker's portrait.
	/// </summary>
	private Vector3			_destPosPrevCharacter = Vector3.zero;
	/// <summary>
	/// Used as the off-screen x offset: the new character starts at plus or minus this value and
	/// the previous one leaves to it.
	/// </summary>
	private readonly float	ScreenWidth = 720f;
	private EffectState		_alphaState;
	/// <summary>
	/// Rebuilt by InitTalk on every FrameBegin and played in order by UpdateTokenData and Tap.
	/// </summary>
	private List<TokenData>	_tokenDataList = new List<TokenData>();
	/// <summary>
	/// Remembers the latest space seen on the current page so InitTalk can break a line or page
	/// there instead of mid-word.
	/// </summary>
	private LastSpaceIndexData	_lastSpaceData = new LastSpaceIndexData();
	private readonly char	TagCharStart = '[';
	private readonly char	TagCharEnd = ']';
	/// <summary>
	/// Copy of the text on the current page that InitTalk writes into the label only to measure how
	/// many lines it prints.
	/// </summary>
	private string			_simulateString = string.Empty;
	/// <summary>
	/// Running sums of page times for stay-time mode; filled at the end of InitTalk and read by
	/// UpdateTokenData.
	/// </summary>
	private List<float>		_useStayTimeAutoTapTimeList;
	/// <summary>
	/// Set by InitTranslate: true only when the speaker differs from a non-empty previous speaker
	/// name.
	/// </summary>
	private bool			translatable = true;
	/// <summary>
	/// Blink timer for UpdateEyeState, reset each time the eye state flips.
	/// </summary>
	private float			stateTime;
	private EyeState		_eyeState;
	/// <summary>
	/// How many entries of _useStayTimeAutoTapTimeList have already fired; reset in FrameBegin.
	/// </summary>
	private int				_wordCountIndex;

	public FrameDataTalk()
		: base()
	{
		type = FrameDataType.Talk;
		
		// Talk frames ask for the previous talk to be hidden by default.
		hidePrevTalk = true;
		characterImageUrl = string.Empty;
		characterExpressionUrl = string.Empty;
		talkerName = string.Empty;
		talk = string.Empty;
		talkerNameTextId = 0;
		talkTextId = 0;
	}

	/// <summary>
	/// Copies with isExcludeID false, so the clone also keeps talkTextId.
	/// </summary>
	public override FrameData Clone()
	{
		FrameDataTalk data = new FrameDataTalk();
		data.CopyFrom(this, false);
		return data;
	}

	public override void CopyFrom( FrameData srcData , bool isExcludeID )
	{
		base.CopyFrom(srcData, isExcludeID);
		// srcData must be a FrameDataTalk; any other type makes the as cast yield null and the
		// next line throw.
		FrameDataTalk data = srcData as FrameDataTalk;
		talk = data.talk;
		// Only talkTextId honours isExcludeID here; talkerNameTextId below is copied either way.
		if (false == isExcludeID)
			talkTextId	= data.talkTextId;
		
		talkerName	= data.talkerName;
		talkerNameTextId = data.talkerNameTextId;
		// The textures are assigned by reference, so the copy and the source share the same
		// Texture2D objects.
		characterImage		= data.characterImage;
		characterImageUrl	= data.characterImageUrl;
		characterExpression	= data.characterExpression;
		characterExpressionUrl = data.characterExpressionUrl;
		characterPosType	= data.characterPosType;
		dissolve			= data.dissolve;
		dissolveTime		= data.dissolveTime;
		dissolveExpression	= data.dissolveExpression;
		dissolveExpressionTime = data.dissolveExpressionTime;
		useStayTime			= data.useStayTime;
		stayTime			= data.stayTime;
		visibleWindow		= data.visibleWindow;
		useCharacterTranslate = data.useCharacterTranslate;
		// The nested blur and alpha objects are filled in place rather than shared, so later edits
		// to one frame's settings leave the other's alone.
		blurData.CopyFrom(data.blurData);
		alphaData.CopyFrom(data.alphaData);
	}

	public override bool IsSame( FrameData data )
	{
		// Compares field by field and stops at the first difference; the two text id fields are
		// not part of the comparison.
		FrameDataTalk compareData = data as FrameDataTalk;				
		if (compareData.characterImage != characterImage) return false;
		if (compareData.characterImageUrl.Equals(characterImageUrl) == false) return false;
		if (compareData.characterExpression != characterExpression) return false;
		if (compareData.characterExpressionUrl.Equals(characterExpressionUrl) == false) return false;
		if (compareData.characterPosType != characterPosType) return false;
		if (compareData.talkerName.Equals(talkerName) == false) return false;
		if (compareData.talk.Equals(talk) == false) return false;
		if (compareData.dissolve != dissolve) return false;
		if (compareData.dissolveTime != dissolveTime) return false;
		if (compareData.dissolveExpression != dissolveExpression) return false;
		if (compareData.dissolveExpressionTime != dissolveExpressionTime) return false;
		if (compareData.useCharacterTranslate != useCharacterTranslate) return false;
		if (compareData.useStayTime != useStayTime) return false;
		if (compareData.stayTime != stayTime) return false;
		if (compareData.visibleWindow != visibleWindow) return false;
		if (compareData.blurData.IsSame(blurData) == false) return false;
		if (compareData.alphaData.IsSame(alphaData) == false) return false;

		return base.IsSame(compareData);
	}

	public override void Load( XmlNode node , int version )
	{
		base.Load(node, version);
		// CharacterImage, CharacterPosType, TalkerName and Talk are read without a null check, so
		// a node missing any of them throws; the other attributes are optional and keep their
		// current values when absent.
		characterImageUrl = node.Attributes["CharacterImage"].Value;
		if(null != node.Attributes["CharacterExp"])
			characterExpressionUrl = node.Attributes["CharacterExp"].Value;
		expression = (string.IsNullOrEmpty(characterExpressionUrl)) ? false : true;
		// Values of 2 or more are reduced by 2 before the cast, so 2 maps to 0 and 3 maps to 1.
		int typeIndex = int.Parse( node.Attributes["CharacterPosType"].Value );
		if (typeIndex >= 2)
			typeIndex -= 2;
		characterPosType = (ECharacterPosType)typeIndex;
		
		talkerName = node.Attributes["TalkerName"].Value;
		talk = node.Attributes["Talk"].Value;					
		if(null != node.Attributes[ "Dissolve" ])
			dissolve = bool.Parse( node.Attributes[ "Dissolve" ].Value );
		if(null != node.Attributes[ "DissolveTime" ])
			dissolveTime = float.Parse( node.Attributes[ "DissolveTime" ].Value, CultureInfo.InvariantCulture );
		if(null != node.Attributes[ "DissolveExpression" ])
			dissolveExpression = bool.Parse( node.Attributes[ "DissolveExpression" ].Value );
		if(null != node.Attributes[ "DissolveExpressionTime" ])
			dissolveExpressionTime = float.Parse( node.Attributes[ "DissolveExpressionTime" ].Value, CultureInfo.InvariantCulture );
		
		if(null != node.Attributes["UseTranslate"])
			useCharacterTranslate = bool.Parse(node.Attributes["UseTranslate"].Value);
		
		// Only format version 4 and later carry StayTime and VisibleWindow, and both are then
		// required.
		if(4 <= version)
		{
			stayTime = float.Parse( node.Attributes[ "StayTime" ].Value, CultureInfo.InvariantCulture );
			visibleWindow = bool.Parse( node.Attributes[ "VisibleWindow" ].Value );
			useStayTime = !stayTime.Equals(0f);
		}

		alphaData.Load(node);
		blurData.Load(node, version);

		#region DataTable
		// When the name is a text id, it is swapped for the localized character name; an id that
		// resolves to 0 leaves the name empty.
		if(Singleton<TextManager>.Instance.IsTextID(talkerName))
		{
			talkerNameTextId = Singleton<TextManager>.Instance.GetTextId(talkerName);
			if(talkerNameTextId == 0)
			{
				talkerName = string.Empty;
			}
			else
			{
				talkerName = Singleton<TextManager>.Instance.GetText(TextManager.TextType.CharacterName, talkerNameTextId);
			}			
		}

		// The talk text gets the same id lookup from the scenario table, without the zero check
		// used for the name.
		if(Singleton<TextManager>.Instance.IsTextID(talk))
		{
			talkTextId = Singleton<TextManager>.Instance.GetTextId(talk);
			talk = Singleton<TextManager>.Instance.GetText(TextManager.TextType.Scenario, talkTextId);
		}
		#endregion		

		#region AssetBundle
		// The +1 also removes the separator after the root, so
		// "Assets/ProjectA/Resources/UI/a.png" becomes "UI/a.png"; paths under neither root are
		// left unchanged.
		if(characterImageUrl.Length != 0)
		{
			if(characterImageUrl.StartsWith("Assets/ProjectA/AssetBundle_Resources") == true)	
			{
				characterImageUrl = characterImageUrl.Substring("Assets/ProjectA/AssetBundle_Resources".Length+1);
			}else
			if(characterImageUrl.StartsWith("Assets/ProjectA/Resources") == true)	
			{
				characterImageUrl = characterImageUrl.Substring("Assets/ProjectA/Resources".Length+1);
			}	
		}
		
		if(characterExpressionUrl.Length != 0)
		{
			if(characterExpressionUrl.StartsWith("Assets/ProjectA/AssetBundle_Resources") == true)	
			{
				characterExpressionUrl = characterExpressionUrl.Substring("Assets/ProjectA/AssetBundle_Resources".Length+1);
			}else
			if(characterExpressionUrl.StartsWith("Assets/ProjectA/Resources") == true)	
			{
				characterExpressionUrl = characterExpressionUrl.Substring("Assets/ProjectA/Resources".Length+1);
			}	
		}
		#endregion					
	}

	/// <summary>
	/// Set by AutoNext; TokenDataWaitTap.Update consumes it once and clears it.
	/// </summary>
	public bool IsAutoNext { get; set; }

	//<! 프레임 시작.
	public override void FrameBegin()
	{
		base.FrameBegin();
		
		// The dialog is fetched from UIManager on the first begin and reused afterwards.
		if(null == _dialog)
			_dialog = Singleton<UIManager>.Instance.Dialog;
		
		//<! 대화창 연출을 시네마틱에서 진행중인데 본격적으로 다이얼로그가 실행되는 시점
		if(true == _dialog.offScreenCoverByCinematic)
		{
			Singleton<UIManager>.Instance.CreateUI<UI_ScreenCover>(
				"ScreenCover",
				true,
				true,
				null,
				true);
			
			_dialog.offScreenCoverByCinematic = false;
		}

		if (true == _dialog.PlayByScenarioPlayer)
		{
			UI_ScenarioPlayer playerUI = Singleton<UIManager>.Instance.GetUI("ScenarioPlayer") as UI_ScenarioPlayer;
			// Without the player UI the method returns before any talk state below is reset or
			// rebuilt.
			if (null == playerUI)
				return;
			playerUI.SetDialogCoverAlpha(1f);
		}

		// Read before InitTalk because AddTokenTalk bakes this delay into each text token's timing
		// array.
		this.NextTime = _dialog.TalkNextCharTime;

		this._isAllProcessed = false;
		this._isTalkComplete = false;

		this._talkIndex = 0;

		this._elapsedTime = 0f;
		this._elapsedStayTime = 0f;

		_dialog.labelCharacterName.text = this.talkerName;
		_dialog.labelTalk.text = string.Empty;

		// The list is rebuilt each time the frame begins, so replaying a frame starts from a fresh
		// token list.
		_tokenDataList.Clear();
		_tokenDataIndex = 0;
		_wordCountIndex = 0;

		UITexture backgroundCharacterImage = null;
		UITexture backgroundCharacterExpression = null;
		// Runs before the character texture is replaced below and before InitCharacterImage, which
		// reads the translatable flag it sets.
		this.InitTranslate();
		if(!string.IsNullOrEmpty(characterImageUrl))
		{
			// 용해 시킬 이미지 설정
			if(this.dissolve == true)
			{
				// The clone keeps the old picture on screen as the dissolve's outgoing image,
				// while the original widget takes the new texture and becomes the incoming image.
				backgroundCharacterImage = UnityEngine.Object.Instantiate(_dialog.textureCharacter.character) as UITexture;
				backgroundCharacterImage.transform.parent = _dialog.textureCharacter.character.transform.parent;
				backgroundCharacterImage.transform.localScale = _dialog.textureCharacter.character.transform.localScale;
				backgroundCharacterImage.transform.localPosition = _dialog.textureCharacter.character.transform.localPosition;
				backgroundCharacterImage.transform.localRotation = _dialog.textureCharacter.character.transform.localRotation;
				backgroundCharacterImage.alpha = 1.0f;
				backgroundCharacterImage.gameObject.SetActive(true);
			}
			// The url must be at least four characters long or Substring throws.
			_dialog.textureCharacter.character.mainTexture = Singleton<TextureManager>.Instance.Load( this.characterImageUrl.Substring( 0, this.characterImageUrl.Length - 4 ) );
			_dialog.textureCharacter.character.MakePixelPerfect();
			
			// ShowTalkUI is called here only when the character widget was inactive.
			if(!NGUITools.GetActive(_dialog.textureCharacter.character))
			{
				_dialog.ShowTalkUI(this);
			}
			_dialog.textureCharacter.character.gameObject.SetActive(true);
		}
		else
		{
			_dialog.ShowTalkUI(this);
			_dialog.textureCharacter.character.gameObject.SetActive(false);
		}

		// This clone is made whenever dissolveExpression is set, whether or not a new expression
		// url follows.
		if(this.dissolveExpression == true)
		{
			backgroundCharacterExpression = UnityEngine.Object.Instantiate(_dialog.textureCharacter.expression) as UITexture;
			backgroundCharacterExpression.transform.parent = _dialog.textureCharacter.expression.transform.parent;
			backgroundCharacterExpression.transform.localScale = _dialog.textureCharacter.expression.transform.localScale;
			backgroundCharacterExpression.transform.localPosition = _dialog.textureCharacter.expression.transform.localPosition;
			backgroundCharacterExpression.transform.localRotation = _dialog.textureCharacter.expression.transform.localRotation;
			backgroundCharacterExpression.gameObject.SetActive(true);
		}
		if(null != this.characterExpressionUrl &&
		   !this.characterExpressionUrl.Equals(string.Empty))
		{
			// An expression also forces the character widget active, even when the frame has no
			// character image url.
			_dialog.textureCharacter.character.gameObject.SetActive(true);
			_dialog.textureCharacter.expression.mainTexture = Singleton<TextureManager>.Instance.Load( this.characterExpressionUrl.Substring(0, this.characterExpressionUrl.Length - 4));
			_dialog.textureCharacter.expression.MakePixelPerfect();
			_dialog.textureCharacter.expression.gameObject.SetActive(true);
		}
		else
		{
			_dialog.textureCharacter.expression.mainTexture = null;
			_dialog.textureCharacter.expression.gameObject.SetActive(false);
		}
		
		// InitTalk must run here, after NextTime is set and before the first token is started
		// below.
		this.InitTalk();
		this.InitCharacterName();
		if(this.useStayTime && this.OnBeginUseStayTime != null)
		{
			this.OnBeginUseStayTime();
		}

		// With no character texture, image placement, eyes, blur, slide-in and dissolves are
		// skipped and the first token starts directly; prevCharacterName is also not updated on
		// this path.
		if(null == _dialog.textureCharacter.character.mainTexture)
		{
			if(this._tokenDataList.Count <= 0 )
			{
				this._isTalkComplete = true;
				return;
			}
			this._currentTokenData = _tokenDataList[_tokenDataIndex++];
			this._currentTokenData.Begin();
			return;
		}
		// InitCharacterImage sets _destPosCharacter, which AddTokenTranslateCharacter copies, so
		// it has to run first.
		InitCharacterImage();
		InitExpressionImage();
		InitExpressionEye();

		InitBlur();

		if(this.useCharacterTranslate && this.translatable == true)
		{
			// The translate token is inserted at the front of the list, so it is the first token
			// to start.
			this.AddTokenTranslateCharacter();
		}

		if(this.dissolve == true)
		{
			float t = this.dissolveTime;
			// When the player is already holding a touch in normal mode, the time passed to the
			// dissolve is 2.4 times dissolveTime, for example 0.2 becomes 0.48.
			if(this.IsTouching && !this.useStayTime)
				t *= 2.4f;
			
			this._uiDissolve = new UIDissolve();
			this._uiDissolve.currentImage = backgroundCharacterImage;
			this._uiDissolve.appearImage = _dialog.textureCharacter.character;
			// The finish callback nulls the field, so later ForceFinish and ChangeSpeed calls skip
			// a dissolve that has already ended.
			this._uiDissolve.FinishListener += new UIDissolve.FinishDelegate(DissolveFinished);
			this._uiDissolve.Do(t);
		}
		
		if(this.dissolveExpression == true)
		{
			float t = this.dissolveExpressionTime;
			if(this.IsTouching && !this.useStayTime)
				t *= 2.4f;
			
			this._uiDissolveExpression = new UIDissolve();
			this._uiDissolveExpression.currentImage = backgroundCharacterExpression;
			this._uiDissolveExpression.appearImage = _dialog.textureCharacter.expression;
			this._uiDissolveExpression.FinishListener += new UIDissolve.FinishDelegate(DissolveExpressionFinished);
			this._uiDissolveExpression.Do(t);
		}
		// InitTranslate compares against this name on the next talk frame to decide whether to
		// slide characters.
		_dialog.prevCharacterName = this.talkerName;
		
		// With no tokens the talk counts as complete at once, and the first tap or touch ends the
		// frame.
		if(this._tokenDataList.Count <= 0 )
		{
			this._isTalkComplete = true;
			return;
		}
		
		this._currentTokenData = _tokenDataList[_tokenDataIndex++];
		this._currentTokenData.Begin();
	}
	
	//<! 프레임 종료.
	public override void FrameEnd()
	{
		base.FrameEnd();
		
		// Only the character dissolve receives the frame end here.
		if (null != this._uiDissolve)
			this._uiDissolve.FrameEnd();
	}

	/// <summary>
	/// The closed-eye overlay sits on top of the face, so activating it shows closed eyes and
	/// deactivating it shows open ones.
	/// </summary>
	private void CloseEye()
	{
		_dialog.textureCharacter.expressionEye.gameObject.SetActive(true);
	}

	private void OpenEye()
	{
		_dialog.textureCharacter.expressionEye.gameObject.SetActive(false);
	}

	private void DissolveFinished()
	{
		this._uiDissolve = null;
	}

	private void DissolveExpressionFinished()
	{
		this._uiDissolveExpression = null;
	}
	
	public float GetCharacterAlpha()
	{
		return _dialog.textureCharacter.character.alpha;
	}
	
	public void SetCharacterAlpha(float alpha)
	{
		_dialog.textureCharacter.character.alpha = alpha;
	}

	/// <summary>
	/// Walks the talk string one character at a time: text between tags gathers in tempTalk and is
	/// emitted as a text token when a '[' or a page break arrives, tags become their own tokens,
	/// and each plain character is added to _simulateString and measured in the label. The first
	/// overflow past one line turns the last space into '\n'; going past two lines ends the page
	/// with a WaitTap and a ClearText token, so each page shows at most two lines.
	/// </summary>
	private void InitTalk()
	{
		string[] specialWordList = this.talk.Split(new char[] {'\t'});

		char[] charList = this.talk.ToCharArray();
		UILabel text = _dialog.labelTalk;

		_lastSpaceData.Clear();

		text.text = string.Empty;

		// Line limit of the current page: it starts at 1 so the first overflow triggers a line
		// break, is set to 99999 afterwards so only one break is inserted per page, and returns to
		// 1 on a new page.
		int lineCount = 1;
		string tempTalk = string.Empty;

		bool readAfterClear = false;
		_simulateString = string.Empty;
		int strlen = 0;
		// In stay-time mode this collects the character count of each emitted page, and strlen
		// their total, for the time split below.
		List<int> totalStrLen = this.useStayTime ? new List<int>() : null;

		if(this.alphaData.useAppear)
		{
			this.AddTokenAlphaAppearCharacter();
		}

		for (int i = 0; i < this.talk.Length; i++)
		{
			char currentChar = this.talk[i];
			if(currentChar == this.TagCharStart)
			{
				readAfterClear = false;
				// Flushes the text before the tag; an empty run produces no token.
				TokenDataTalk talkToken = this.AddTokenTalk(tempTalk);
				tempTalk = string.Empty;
				
				// Without a closing ']' a message box is shown and the method returns, which also
				// skips the stay-time list and the disappear token at the end.
				int tagCharEndIndex = this.talk.IndexOf(this.TagCharEnd, i);
				if(tagCharEndIndex == -1)
				{
					Singleton<UIManager>.Instance.MessageBox("ERROR! Cannot found Tag End!!!",false);
					return;
				}
				// Length of the text between the brackets: with '[' at i = 5 and "[WaitTap]", ']'
				// is at 13, so the length is 7 and tagStr is "WaitTap".
				int tagCharIndex = tagCharEndIndex - i - 1;
				
				string tagStr = this.talk.Substring(i + 1, tagCharIndex);
				// "[-]" is handled as an end-colour tag without name matching.
				if(tagCharIndex == 1 && tagStr[0] == '-')
				{
					this.AddTokenEndColor();
				}
				else
				{
				
				// Tags are matched by prefix against the enum names, so trailing text such as a
				// colour value still matches; a tag matching no name adds no token and its text is
				// dropped.
				for(int j = 0; j < (int)TextTagType.Count; j++)
				{
					TextTagType type = (TextTagType)j;

					//<! 태그 구분.
					if(tagStr.StartsWith(type.ToString()))
					{
						switch(type)
						{
						case TextTagType.WaitTap:
							this.AddTokenWaitTap();
							break;
						case TextTagType.Color:						
							this.AddTokenColor(tagStr);
							break;
						case TextTagType.EndColor:
							this.AddTokenEndColor();
							break;
						// A clear first waits for a tap, then empties the label and restarts
						// measurement and space tracking for the new page.
						case TextTagType.ClearText:
							this.AddTokenWaitTap();
							this.AddTokenClearText();
							_simulateString = string.Empty;
							_lastSpaceData.Clear();
							// Makes the next character be checked, so a newline written right
							// after the clear tag does not open the new page with an empty line.
							readAfterClear = true;
							break;
						case TextTagType.AlphaAppearCharacter:
							this.AddTokenAlphaAppearCharacter();
							break;
						case TextTagType.AlphaDisappearCharacter:
							this.AddTokenAlphaDisappearCharacter();
							break;
						case TextTagType.AutoNext:
							this.AddTokenAutoNext();
							break;
						case TextTagType.TranslateCharacter:
							this.AddTokenTranslateCharacter();
							break;
						case TextTagType.Count:							
							break;
						}
					}
				}
				} // if tag string length 2, '[' ']'
				
				// Moves to the ']' so that the loop's increment resumes right after the tag.
				i = tagCharEndIndex;
			}
			else
			{
				if (readAfterClear)
				{
					readAfterClear = false;
					if('\n' == currentChar)
						continue;
				}

				_simulateString += currentChar;
				text.text = _simulateString;
				// Printed height divided by one line's height gives the line count; with font size
				// 24, spacing 6 and a height of 60 the result is 2.
				int printLineCount = (int)NGUIText.CalculatePrintedSize(text.processedText).y / (text.finalFontSize + (int)text.effectiveSpacingY);
				if(printLineCount > lineCount)
				{
					lineCount = 99999;//screen out of;
					// No space on this page: the current character is moved onto a new line by
					// putting '\n' before it, and the same newline is added to tempTalk, which
					// gets the character itself further down.
					if(_lastSpaceData.simulateLastSpaceIndex == -1)
					{
						_simulateString = _simulateString.Substring(0, _simulateString.Length-1);//remove current talk						
						if(currentChar != '\n')
						{
							_simulateString += '\n';
							tempTalk += '\n';
						}
						_simulateString += currentChar;
					}
					else
					{	
						// The recorded space becomes '\n' in the measured text; when that space
						// was already flushed into a text token by a tag, the token's own text is
						// edited instead of tempTalk.
						if(currentChar != '\n')
						{
							StringBuilder builder = new StringBuilder(_simulateString);
							builder[_lastSpaceData.simulateLastSpaceIndex] = '\n';
							_simulateString = builder.ToString();
							if(null == _lastSpaceData.tokenDataTalk)
							{
								builder = new StringBuilder(tempTalk);
								builder[_lastSpaceData.lastSpaceIndex] = '\n';
								tempTalk = builder.ToString();
							}
							else
							{
								//last before talkToken
								builder = new StringBuilder(_lastSpaceData.tokenDataTalk.talk);
								builder[_lastSpaceData.lastSpaceIndex] = '\n';
								_lastSpaceData.tokenDataTalk.talk = builder.ToString();
							}
						}
						
						// The space record is cleared so it cannot be used for a second break.
						_lastSpaceData.tokenDataTalk = null;
						_lastSpaceData.lastSpaceIndex = -1;
						_lastSpaceData.simulateLastSpaceIndex = -1;
						_lastSpaceData.talkIndex = -1;
					}
				}
				
				// A third printed line ends the page; the three branches below decide where the
				// page text is cut.
				if(2 < printLineCount)
				{
					lineCount = 1;
					
					// No usable space, or the overflow came from a newline: all of tempTalk
					// becomes the page and only the single character at Length - 2 is kept as the
					// start of the next measurement.
					if(_lastSpaceData.simulateLastSpaceIndex == -1 || currentChar == '\n')
					{
						AddTokenTalk(tempTalk.Substring(0, tempTalk.Length));
						if(this.useStayTime)
						{
							totalStrLen.Add(tempTalk.Length);
							strlen += tempTalk.Length;
						}
						_simulateString = (currentChar != '\n') ? _simulateString.Substring(_simulateString.Length-2, 1) : string.Empty;
						tempTalk = string.Empty;//<!Serialize.
					}
					else if(null == _lastSpaceData.tokenDataTalk)
					{
						AddTokenTalk(tempTalk.Substring(0, _lastSpaceData.lastSpaceIndex+1));
						if(this.useStayTime)
						{
							totalStrLen.Add(_lastSpaceData.lastSpaceIndex + 1);
							strlen += _lastSpaceData.lastSpaceIndex + 1;
						}
						
						tempTalk = tempTalk.Substring(_lastSpaceData.lastSpaceIndex+1, tempTalk.Length - _lastSpaceData.lastSpaceIndex-1);
						_simulateString = _simulateString.Substring(_lastSpaceData.simulateLastSpaceIndex+1, _simulateString.Length - _lastSpaceData.simulateLastSpaceIndex-1);			
					}
					else
					{
						// A space at the very start of the flushed token gives no useful cut, so
						// all of tempTalk is emitted as in the first branch.
						if(0 == _lastSpaceData.lastSpaceIndex)
						{
							AddTokenTalk(tempTalk.Substring(0, tempTalk.Length));
							if(this.useStayTime)
							{
								totalStrLen.Add(tempTalk.Length);
								strlen += tempTalk.Length;
							}
							_simulateString = _simulateString.Substring(_simulateString.Length-2, 1);
							tempTalk = string.Empty;
						}
						else
						{
							// The flushed token is cut just before the space, every token added
							// after it is removed, and i is rewound to the space so the loop
							// re-reads, tags included, from the next character on a new page.
							_lastSpaceData.tokenDataTalk.talk = _lastSpaceData.tokenDataTalk.talk.Substring(0, _lastSpaceData.lastSpaceIndex);
							int index = _tokenDataList.IndexOf(_lastSpaceData.tokenDataTalk);
							if(index != -1)
							{
								int removeCount = _tokenDataList.Count - (index + 1);
								for(int j = 0; j < removeCount; j++)
								{
									_tokenDataList.RemoveAt(_tokenDataList.Count-1);
								}
								i = _lastSpaceData.talkIndex;
								_simulateString		= string.Empty;
								tempTalk			= string.Empty;
								
								_lastSpaceData.simulateLastSpaceIndex = -1;
								_lastSpaceData.lastSpaceIndex = -1;
								_lastSpaceData.talkIndex = -1;
								_lastSpaceData.tokenDataTalk = null;
								
								this.AddTokenWaitTap();
								if(i + 1 < this.talk.Length)
									this.AddTokenClearText();
								continue;
							}
						}
					}
					// A normal page ends with a wait for tap followed by a clear.
					this.AddTokenWaitTap();
					if(i + 1 <= this.talk.Length)
					{
						this.AddTokenClearText();
						
						_lastSpaceData.simulateLastSpaceIndex = -1;
						_lastSpaceData.lastSpaceIndex = -1;
						_lastSpaceData.talkIndex = -1;
						_lastSpaceData.tokenDataTalk = null;
					}
					
					// The newline that caused the page break is not carried onto the next page.
					if(currentChar == '\n')
						continue;
				}
				
				// lastSpaceIndex is taken before the space is appended, so it points at the space
				// itself in tempTalk; tokenDataTalk stays null until AddTokenTalk flushes the text
				// holding it.
				if(currentChar == ' ')
				{
					_lastSpaceData.lastSpaceIndex = tempTalk.Length;
					_lastSpaceData.simulateLastSpaceIndex = _simulateString.Length- 1;
					_lastSpaceData.talkIndex = i;
					_lastSpaceData.lineCount = printLineCount;
					_lastSpaceData.tokenDataTalk = null;
				}
				
				tempTalk += currentChar;
				
				// When the string ends on plain text, the last page is flushed and followed by a
				// wait for tap.
				if(i + 1 == this.talk.Length)
				{
					AddTokenTalk(tempTalk);
					AddTokenWaitTap();
					if (this.useStayTime)
					{
						totalStrLen.Add(tempTalk.Length);
						strlen += tempTalk.Length;
					}
					tempTalk = string.Empty;//<!Serialize.
				}

			}
		}

		if (this.useStayTime)
		{
			this._useStayTimeAutoTapTimeList = new List<float>();
			// Only the first Count-1 pages get an auto-tap time, because the last page simply
			// lasts until stayTime runs out. For example, with stayTime 6 and pages of 10, 20 and
			// 30 characters, the list is [1, 3], the time at which each page ends.
			float stepTime = 0f;
			for (int stepIdx = 0; stepIdx < totalStrLen.Count - 1; ++stepIdx)
			{
				stepTime += this.stayTime * ((float)totalStrLen[stepIdx] / (float)strlen);
				this._useStayTimeAutoTapTimeList.Add(stepTime);
			}
		}

		// Added after the final wait for tap, so the fade-out starts only after the last page is
		// tapped.
		if(this.alphaData.useDisappear)
		{
			this.AddTokenAlphaDisappearCharacter();
		}

		// Without alpha effects any running alpha fade on the character is removed and full
		// opacity restored, so a lower alpha left by an earlier fade does not carry into this
		// frame.
		if (!this.alphaData.useAppear && !this.alphaData.useDisappear)
    	{
			Singleton<UIAlphaProcessor>.Instance.Remove(_dialog.textureCharacter.character.gameObject);
			_dialog.textureCharacter.character.alpha = 1.0f;
    	}

		// The label held measurement text, so it is emptied before the tokens start writing.
		_dialog.labelTalk.text = string.Empty;
	}
	/// <summary>
	/// Reveal times are cumulative and spaces and newlines add no delay: with NextTime 0.075 and
	/// dialogueSpeedRate 1, "a b" gets [0.075, 0.075, 0.15]. An empty string adds nothing and
	/// returns null.
	/// </summary>
	private TokenDataTalk AddTokenTalk(string tokenTalkStr)
	{
		if(tokenTalkStr.Length == 0)
			return null;
		
		float total = 0.0f;
		TokenDataTalk info = new TokenDataTalk();
		info.frameDataTalk		= this;
		info.talk				= tokenTalkStr;
		info.nextTextTimeArray	= new float[info.talk.Length];

		for (int i = 0; i < info.talk.Length; i++)
		{
			if(info.talk[i] != ' ' && info.talk[i] != '\n')
				total += this.NextTime / _dialog.dialogueSpeedRate;
			info.nextTextTimeArray[i] = total;
		}
		_tokenDataList.Add(info);

		// Ties the pending space to the first token flushed after it was recorded, so later line
		// and page breaks can edit that token's text.
		if(_lastSpaceData.lastSpaceIndex != -1 && null == _lastSpaceData.tokenDataTalk)//<! 첫 분기점. 이곳에 지정되었다는것은 분기점으로 이 token으로 지정됨.
			_lastSpaceData.tokenDataTalk = info;
		return info;
	}

	private TokenDataAlphaAppearCharacter AddTokenAlphaAppearCharacter()
	{
		// Alpha is zeroed while the list is built, so the character stays hidden until this token
		// runs; speed is the inverse of the fade time, 0.3 seconds giving about 3.33 per second,
		// and a time of zero gives an infinite speed under float division.
		_dialog.textureCharacter.character.alpha = 0f;
		TokenDataAlphaAppearCharacter info = new TokenDataAlphaAppearCharacter();
		info.frameDataTalk	= this;
		info.speed			= 1.0f / this.alphaData.alphaAppearTime;
		_tokenDataList.Add(info);
		return info;
	}

	private TokenDataAlphaDisappearCharacter AddTokenAlphaDisappearCharacter()
	{
		TokenDataAlphaDisappearCharacter info = new TokenDataAlphaDisappearCharacter();
		info.frameDataTalk	= this;
		info.speed			= 1.0f / this.alphaData.alphaDisappearTime;
		_tokenDataList.Add(info);
		return info;
	}

	private TokenDataAutoNext AddTokenAutoNext()
	{
		//<! 자동으로 넘어감.
		TokenDataAutoNext info = new TokenDataAutoNext();
		info.frameDataTalk	= this;
		_tokenDataList.Add(info);
		return info;
	}

	private TokenDataTranslateCharacter AddTokenTranslateCharacter()
	{
		TokenDataTranslateCharacter info = new TokenDataTranslateCharacter();
		info.frameDataTalk				= this;
		info.destCharacterPos			= this._destPosCharacter;
		info.destPrevCharacterPos		= this._destPosPrevCharacter;
		// Inserted at the front instead of appended; Begin re-reads both destinations from the
		// frame, so the values copied here are replaced when the token starts.
		_tokenDataList.Insert(0, info);
		return info;
	}

	private void AddTokenWaitTap()
	{
		TokenDataWaitTap info = new TokenDataWaitTap();
		info.frameDataTalk	= this;
		_tokenDataList.Add(info);
	}

	private void AddTokenColor(string tagString)
	{
		// Removes the enum name and one separator character, so "Color:abc" leaves "abc".
		tagString = tagString.Substring(TextTagType.Color.ToString().Length+1);
		
		TokenDataColor info = new TokenDataColor();
		info.frameDataTalk	= this;
		info.hexString		= tagString;
		_tokenDataList.Add(info);
	}

	private void AddTokenEndColor()
	{
		TokenDataEndColor info = new TokenDataEndColor();
		info.frameDataTalk	= this;
		_tokenDataList.Add(info);
	}

	private void AddTokenClearText()
	{
		TokenDataClearText info = new TokenDataClearText();
		info.frameDataTalk	= this;
		_tokenDataList.Add(info);
	}

	private void InitCharacterImage()
	{
		// The widget size is the texture's original size scaled by the dialog's characterScale.
		UITextureSetting.PivotData data	= Singleton<UITextureSetting>.Instance.GetPivotData(_dialog.textureCharacter.character.mainTexture as Texture2D);
		_dialog.textureCharacter.character.width	= (int)(data.originalSize.x * _dialog.characterScale);
		_dialog.textureCharacter.character.height	= (int)(data.originalSize.y * _dialog.characterScale);
		
		float x = 0.0f;
		// The character's outer edge is placed at x = -360 or 360 and shifted by pivotX; a
		// right-side character 400 wide with pivotX 0 gets x = 360 - 200 = 160. Left-side
		// characters are mirrored.
		switch(this.characterPosType)
		{
		case ECharacterPosType.Left:
			_dialog.textureCharacter.character.flip	= UIBasicSprite.Flip.Horizontally;
			x = -360.0f + (_dialog.textureCharacter.character.width / 2.0f) + data.pivotX;
			break;
		case ECharacterPosType.Right:
			_dialog.textureCharacter.character.flip	= UIBasicSprite.Flip.Nothing;
			x = 360.0f - (_dialog.textureCharacter.character.width / 2.0f) + data.pivotX;
			break;
		}
		
		if (alphaData.useAppear)
		{
			_dialog.textureCharacter.character.alpha = 0;
			this._alphaState = EffectState.Increase;
		}

		if(this.useCharacterTranslate && this.translatable == true)
		{
			// With a slide-in the character starts off-screen at plus or minus ScreenWidth and the
			// translate token moves it to the resting position.
			this._destPosCharacter = new Vector3(x, -640.0f, 0.0f);
			Vector3 characterPos = this._destPosCharacter;
			characterPos.x = (this.characterPosType == ECharacterPosType.Right) ? this.ScreenWidth : -this.ScreenWidth;
			_dialog.textureCharacter.character.transform.localPosition = characterPos;
		}
		else
		{
			this._destPosCharacter = new Vector3(x, -640.0f, 0.0f);
			_dialog.textureCharacter.character.transform.localPosition = new Vector3(x, -640.0f, 0.0f);
		}
	}

	private void InitTranslate()
	{
		// Characters slide only when the speaker changes from a non-empty previous name; otherwise
		// the previous portrait is hidden and translatable turns off.
		if(this.useCharacterTranslate && !string.IsNullOrEmpty(_dialog.prevCharacterName) &&
		   !_dialog.prevCharacterName.Equals(this.talkerName))
		{
			_dialog.SetPrevCharacter();
			this._destPosPrevCharacter = _dialog.texturePrevCharacter.character.transform.localPosition;
			// The previous portrait leaves toward the side it faces: mirrored ones go to -720,
			// others to 720.
			if(_dialog.texturePrevCharacter.character.flip == UIBasicSprite.Flip.Horizontally)
			{
				this._destPosPrevCharacter.x = -this.ScreenWidth;
			}
			else
			{
				this._destPosPrevCharacter.x = this.ScreenWidth;
			}
			this.translatable = true;
		}
		else
		{
			_dialog.HidePrevCharacter();
			this.translatable = false;
		}
	}

	private void InitCharacterName()
	{
		// The name label and the dialog background are mirrored to match the speaker's side.
		switch(this.characterPosType)
		{
		case ECharacterPosType.Left:
			_dialog.labelCharacterName.pivot		= _dialog.leftDialogPosition.pivotCharacterName;
			_dialog.labelCharacterName.alignment	= NGUIText.Alignment.Left;
			_dialog.labelCharacterName.transform.localPosition
				= new Vector3(_dialog.leftDialogPosition.characterNamePos.x,
				              _dialog.leftDialogPosition.characterNamePos.y, 0.0f);
			_dialog.spriteDialogBg.flip = UIBasicSprite.Flip.Horizontally;
			break;
		case ECharacterPosType.Right:
			_dialog.labelCharacterName.pivot		= _dialog.rightDialogPosition.pivotCharacterName;
			_dialog.labelCharacterName.alignment	= NGUIText.Alignment.Right;
			_dialog.labelCharacterName.transform.localPosition
				= new Vector3(_dialog.rightDialogPosition.characterNamePos.x,
				              _dialog.rightDialogPosition.characterNamePos.y, 0.0f);
			_dialog.spriteDialogBg.flip = UIBasicSprite.Flip.Nothing;
			break;
		}
	}
	
	private void InitExpressionImage()
	{
		// No expression texture, so there is nothing to position.
		if(null == _dialog.textureCharacter.expression.mainTexture)
		{
			return;
		}
		UITextureSetting.PivotData2 pivotData	= Singleton<UITextureSetting>.Instance.GetExpressionPivotData(_dialog.textureCharacter.expression.mainTexture as Texture2D);
		
		this.AdjustPartPosition(pivotData, _dialog.textureCharacter.expression);
	}

	/// <summary>
	/// Looks up pivot data for "&lt;texture name&gt;_Closedeyes" of the expression texture, or of
	/// the character texture when there is no expression. If none is found the method returns with
	/// _eyeState None, so no blinking happens; otherwise it loads and places the overlay, hides it,
	/// and starts blinking in the Open state.
	/// </summary>
	private void InitExpressionEye()
	{
		this._eyeState = EyeState.None;

		_dialog.textureCharacter.expressionEye.mainTexture = null;
		_dialog.textureCharacter.expressionEye.gameObject.SetActive(true);
		UITextureSetting.PivotData2 pivotData = null;
		if(null != _dialog.textureCharacter.expression.mainTexture)
		{
			pivotData = Singleton<UITextureSetting>.Instance.GetExpressionPivotData(_dialog.textureCharacter.expression.mainTexture.name+"_Closedeyes");
			if(null == pivotData)
				return;
			_dialog.textureCharacter.expressionEye.mainTexture = Singleton<TextureManager>.Instance.Load("5.Textures/3.UI/Scenario/Character/Expression/" + _dialog.textureCharacter.expression.mainTexture.name+"_Closedeyes");
		}
		else
		{
			if(null == _dialog.textureCharacter.character.mainTexture)
				return;
			pivotData = Singleton<UITextureSetting>.Instance.GetExpressionPivotData(_dialog.textureCharacter.character.mainTexture.name+"_Closedeyes");
			
			if(null == pivotData)
				return;
			_dialog.textureCharacter.expressionEye.mainTexture = Singleton<TextureManager>.Instance.Load("5.Textures/3.UI/Scenario/Character/" + _dialog.textureCharacter.character.mainTexture.name+"_Closedeyes");
		}
		
		this._eyeState = EyeState.Open;

		_dialog.textureCharacter.expressionEye.MakePixelPerfect();
		this.AdjustPartPosition(pivotData, _dialog.textureCharacter.expressionEye);
		_dialog.textureCharacter.expressionEye.gameObject.SetActive(false);
	}

	/// <summary>
	/// Only the first talk after the flag is raised sets the starting blur: the background starts
	/// at 0 and the character blur is ratio times blurMax, so a ratio of 0.5 with blurMax 4 gives
	/// 2.
	/// </summary>
	private void InitBlur()
	{
		// 첫 대화시 캐릭터블러값 세팅
		if (true == _dialog.firstTimeBlur)
		{
			_dialog.firstTimeBlur = false;
			if (true == this.blurData.useCustomBlur)
			{
				_dialog.BlurBg = 0f;
				if (0f != this.blurData.blurCharacter.beginTime || false == this.blurData.blurCharacter.Equals(0f))
					_dialog.BlurCharacter = this.blurData.blurCharacter.ratio * _dialog.blurMax;
			}
			else
			{
				_dialog.BlurBg = 0f;
				_dialog.BlurCharacter = Singleton<ScenarioDataManager>.Instance.ScenarioDefaultBlurData.blurCharacter.ratio * _dialog.blurMax;
			}
		}
		
		// Then starts the background blur rising and the character blur falling unless each is
		// switched off, passing the frame's blur data only when it is custom.
		if (false == blurData.IsOffBg())
			_dialog.InitBlur(EffectState.Increase, UI_Dialog.TextureBlurTarget.Bg, true, this.blurData.useCustomBlur ? this.blurData : null);
		if (false == blurData.IsOffCharacter())
			_dialog.InitBlur(EffectState.Decrease, UI_Dialog.TextureBlurTarget.Character, true, this.blurData.useCustomBlur ? this.blurData : null);
	}
	
	/// <summary>
	/// Scale is original size over texture size, so an original width of 200 on a 256-wide texture
	/// gives an x scale of 0.78125. The y position is truncated to an integer: pivotY 100 gives
	/// 302.5 - 100 = 202.5, stored as 202.
	/// </summary>
	private void AdjustPartPosition(UITextureSetting.PivotData2 pivotData, UITexture uiTexture)
	{
		//수정 사항 : 패치 크기보다 원본 크기가 작으면 원본 크기는 그대로 가고 나머지 부분은 검은 색으로 채워지는부분 때문에 아래와 같이 수정.
		float fitWidthRate	= pivotData.originalSize.x / uiTexture.mainTexture.width;
		float fitHeightRate	= pivotData.originalSize.y / uiTexture.mainTexture.height;
		switch(this.characterPosType)
		{
		case ECharacterPosType.Left:
			uiTexture.flip = UIBasicSprite.Flip.Horizontally;
			float x = (360.0f - pivotData.pivotX);
			float y = (int)((300.5f - pivotData.pivotY)+2.0f);
			uiTexture.transform.localPosition = new Vector3(x, y, 0.0f);
			break;
		case ECharacterPosType.Right:
			uiTexture.flip = UIBasicSprite.Flip.Nothing;
			x = (-360.0f + pivotData.pivotX);
			y = (int)((300.5f - pivotData.pivotY) + 2.0f);
			uiTexture.transform.localPosition = new Vector3(x, y, 0.0f);
			break;
		}
		
		//uiTexture.transform.localScale basic scale: 1,1,1
		uiTexture.transform.localScale = new Vector3(fitWidthRate, fitHeightRate, 1.0f);
	}
	
	/// <summary>
	/// Alternates Open and Close using eyeOpenTime and eyeCloseTime from the dialog, showing the
	/// closed-eye overlay only while Close; it uses scaled delta time, unlike the tokens.
	/// </summary>
	private void UpdateEyeState()
	{
		if(this._eyeState == EyeState.None)
			return;
		switch (this._eyeState)
		{
		case EyeState.Open:					
			this.stateTime += TimeManager.GetDeltaTime();
			if(this.stateTime >= _dialog.eyeOpenTime)
			{
				this.stateTime = 0f;
				this._eyeState = EyeState.Close;
				_dialog.textureCharacter.expressionEye.gameObject.SetActive(true);
			}
			break;
		case EyeState.Close:
			this.stateTime += TimeManager.GetDeltaTime();
			if(this.stateTime >= _dialog.eyeCloseTime)
			{
				this.stateTime = 0f;
				this._eyeState = EyeState.Open;
				_dialog.textureCharacter.expressionEye.gameObject.SetActive(false);
			}
			break;
		}

	}
	
	public bool IsTalkComplete()
	{
		return _isTalkComplete;
	}
	
	/// <summary>
	/// Returns false once the frame has finished; otherwise blinking updates before the tokens.
	/// </summary>
	public override bool Update()
	{
		if(this._isAllProcessed)
			return false;
		
		this.UpdateEyeState();
		
		return UpdateTokenData();
	}
	
	/// <summary>
	/// Recursion keeps going through chained immediate tokens in a single call: a finished colour
	/// token starts the next text token, and since colour asks for an immediate start, that text
	/// token updates in the same call.
	/// </summary>
	private bool	UpdateTokenData()
	{
		// No token has been started, for example when the token list was empty.
		if(null == _currentTokenData)
			return false;
		
		//<! 데이터 완료가 끝에 도달하면 <see cref="TokenDataComplete">안에서 NextData하기 때문에 Update()를 다시 한번 실행한다.
		if(_currentTokenData.Update())
		{
			if(this.TokenDataComplete())
			{
				return this.UpdateTokenData();
			}
		}
		
		// In stay-time mode the return value depends only on elapsed time against stayTime, not on
		// whether the tokens have finished.
		if (this.useStayTime)
		{
			this._elapsedStayTime += TimeManager.GetUnscaledDeltaTime();

			// Each entry is the running sum of page times and is compared with the total elapsed
			// stay time. Each time the elapsed time passes the next entry, the frame advances
			// one token, standing in for a tap.
			if (this._wordCountIndex < this._useStayTimeAutoTapTimeList.Count && this._useStayTimeAutoTapTimeList[this._wordCountIndex] < this._elapsedStayTime)
			{
				++this._wordCountIndex;
				// One timer entry advances one token, standing in for the tap that would end the
				// page's wait.
				if (this.TokenDataComplete())
					return this.UpdateTokenData();
			}

			bool isContinue = this.stayTime >= this._elapsedStayTime;
			if (false == isContinue && null != this.OnEndUseStayTime)
			{
				this.OnEndUseStayTime();
			}
			return isContinue;
		}

		// Normal mode keeps the frame running until TalkEnd, AutoNext or a tap or touch after
		// completion sets _isAllProcessed.
		return !this._isAllProcessed;
	}
	
	/// <summary>
	/// Runs when the current token reports it is done: at the end of the list it ends the talk,
	/// otherwise it starts the next token and returns true only when the finished token asked for
	/// an immediate start.
	/// </summary>
	private bool	TokenDataComplete()
	{
		if(this._tokenDataIndex == this._tokenDataList.Count)
		{
			TalkEnd();//<! 마지막에 도달함.
		}
		else
		{
			bool isNextImmediate = this._currentTokenData.IsStartNextImmediate();
			_currentTokenData = _tokenDataList[_tokenDataIndex++];
			this._currentTokenData.Begin();
			if(isNextImmediate)
				return true;//<! Token이 startNext이면 리턴
		}
		return false;
	}
	
	/// <summary>
	/// Setting both flags makes Update return false; running dissolves are cut short and the dialog
	/// blur is ended.
	/// </summary>
	private void TalkEnd()
	{
		this._isTalkComplete = true;
		this._isAllProcessed = true;

		if (null != this._uiDissolve)
			this._uiDissolve.ForceFinish();

		if (null != this._uiDissolveExpression)
			this._uiDissolveExpression.ForceFinish();

		_dialog.EndBlur(this.blurData);
	}

	/// <summary>
	/// Starts the next token when one is left; at the end of the list it changes nothing and
	/// returns false.
	/// </summary>
	private bool	NextTokenData()
	{
		if(this._tokenDataList.Count == this._tokenDataIndex)
			return false;
		_currentTokenData = _tokenDataList[_tokenDataIndex++];
		this._currentTokenData.Begin();
		return true;
	}

	/// <summary>
	/// Taps are ignored in stay-time mode, and a tap after completion ends the frame. Otherwise the
	/// current token gets the tap; when it does not consume it, following tokens are started and
	/// tapped in turn until a WaitTap is started or the list ends. With Talk, Color, Talk, WaitTap
	/// queued, one tap shows the rest of the first text, writes the colour tag, shows all of the
	/// second text and stops at the wait.
	/// </summary>
	public override void Tap()
	{
		//<! 자동진행중 일때는 넘어가지 않게한다.
		if (useStayTime)
			return;
		
		if(_isTalkComplete)
		{
			_isAllProcessed = true;
			return;
		}
		
		if(false == this._currentTokenData.Tap())
		{
			while(true)
			{
				if(this._tokenDataIndex == this._tokenDataList.Count)
				{
					break;
				}
				
				this._currentTokenData = this._tokenDataList[this._tokenDataIndex++];
				this._currentTokenData.Begin();
				
				if(this._currentTokenData is TokenDataWaitTap)
				{
					break;
				}
				this._currentTokenData.Tap();
			}
		}

		// A tap also cuts any running dissolves short.
		if (null != this._uiDissolve)
			this._uiDissolve.ForceFinish();

		if (null != this._uiDissolveExpression)
			this._uiDissolveExpression.ForceFinish();
	}

	/// <summary>
	/// Holding a touch speeds dissolves 2.4 times, and TokenDataTalk reads IsTouching to reveal
	/// text 2.4 times faster; a touch after completion ends the frame.
	/// </summary>
	public override void BeginTouch()
	{
		if (useStayTime)
			return;
		
		if(null != this._uiDissolve)
			this._uiDissolve.ChangeSpeed(2.4f);
		
		if(null != this._uiDissolveExpression)
			this._uiDissolveExpression.ChangeSpeed(2.4f);
		
		if(true == this._isTalkComplete)
		{
			this._isAllProcessed = true;
			return;
		}
	}
	
	/// <summary>
	/// Releasing the touch brings the dissolves back to normal speed.
	/// </summary>
	public override void EndTouch()
	{
		if (useStayTime)
			return;
		
		if(null != this._uiDissolve)
			this._uiDissolve.ChangeSpeed(1f);
		
		if(null != this._uiDissolveExpression)
			this._uiDissolveExpression.ChangeSpeed(1f);
	}
	
	/// <summary>
	/// Cuts dissolves short and drops them so no later call reaches them, then ends the dialog
	/// blur.
	/// </summary>
	public override void Terminate()
	{
		base.Terminate();
		
		if(null != this._uiDissolve)
			this._uiDissolve.ForceFinish();
		
		if(null != this._uiDissolveExpression)
			this._uiDissolveExpression.ForceFinish();
		
		this._uiDissolve = null;
		this._uiDissolveExpression = null;

		_dialog.EndBlur(this.blurData);
	}

	/// <summary>
	/// These label helpers are private, but the nested token classes can call them because they are
	/// declared inside this class.
	/// </summary>
	private void SetTalk(string talk)
	{
		_dialog.labelTalk.text = talk;
	}

	private void AddTalkChar(char ch)
	{
		_dialog.labelTalk.text += ch;
	}

	private void AddTalk(string talk)
	{
		_dialog.labelTalk.text += talk;
	}
	
	private void ClearTalk()
	{
		_dialog.labelTalk.text = string.Empty;
	}

	/// <summary>
	/// Ends the frame without waiting for a tap; IsAutoNext also lets a pending TokenDataWaitTap
	/// finish once.
	/// </summary>
	private void AutoNext()
	{
		this._isTalkComplete	= true;
		this._isAllProcessed	= true;
		this.IsAutoNext			= true;		
	}
	
	public class AlphaData
	{
		[HideInInspector]
		public bool					useAppear;
		[HideInInspector]
		public bool					useDisappear;
		[HideInInspector]
		public Texture2D			alphaTexture;
		public float				alphaAppearTime		= 0.3f;
		public float				alphaDisappearTime	= 0.3f;

		public void CopyFrom(AlphaData srcData)
		{
			this.useAppear			= srcData.useAppear;
			this.useDisappear		= srcData.useDisappear;
			this.alphaAppearTime	= srcData.alphaAppearTime;
			this.alphaDisappearTime	= srcData.alphaDisappearTime;
		}

		public bool IsSame(AlphaData compareData)
		{
			if(compareData.alphaAppearTime != this.alphaAppearTime) return false;
			if(compareData.alphaDisappearTime != this.alphaDisappearTime) return false;
			return true;
		}
		
		/// <summary>
		/// Disabled effects are saved with a time of 0, which Load reads as disabled.
		/// </summary>
		public void Save(XmlElement element)
		{
			if (false == this.useAppear)
				alphaAppearTime = 0f;
			
			if (false == this.useDisappear)
				alphaDisappearTime = 0f;
			
			element.SetAttribute("AlphaAppearTime", alphaAppearTime.ToString(CultureInfo.InvariantCulture));
			element.SetAttribute("AlphaDisappearTime", alphaDisappearTime.ToString(CultureInfo.InvariantCulture));
		}
		
		/// <summary>
		/// Without AlphaAppearTime nothing is read; when it is present AlphaDisappearTime is
		/// required. The flags are only ever turned on here, from non-zero times.
		/// </summary>
		public void Load(XmlNode node)
		{
			if(null == node.Attributes["AlphaAppearTime"]) 
				return;
			this.alphaAppearTime	= float.Parse(node.Attributes["AlphaAppearTime"].Value, CultureInfo.InvariantCulture);
			this.alphaDisappearTime	= float.Parse(node.Attributes["AlphaDisappearTime"].Value, CultureInfo.InvariantCulture);
			if(false == this.alphaAppearTime.Equals(0f)) this.useAppear		= true;
			if(false == this.alphaDisappearTime.Equals(0f)) this.useDisappear	= true;
		}
	}

	public class BlurData : ScenarioDataManager.ScenarioBlurData
	{
		public bool useCustomBlur;

		public void CopyFrom( BlurData srcData )
		{
			base.CopyFrom(srcData);
			this.useCustomBlur = srcData.useCustomBlur;
		}
		
		public bool IsSame( BlurData compareData )
		{
			if (compareData.useCustomBlur != this.useCustomBlur)
				return false;
			return base.IsSame(compareData);
		}
		
		public override void Load( XmlNode node, int version )
		{
			// Without BlurCharRatio the frame falls back to the default blur and the base fields
			// keep their current values.
			if (null == node.Attributes["BlurCharRatio"])
			{
				this.useCustomBlur = false;
				return;
			}
			
			base.Load(node, version);
			this.useCustomBlur = true;
		}
	}

	//<! ***************************************<!tokenData>******************************************//
	// talk과 관련된 모든 텍스트 연출의 근간이되는 데이터
	public abstract class TokenData
	{
		protected TokenData()
		{
		}
		
		/// <summary>
		/// A token is begun once when it becomes current, then Update runs every frame until it
		/// returns true. A Tap that returns true is consumed and stops the frame's fast-forward,
		/// and IsStartNextImmediate lets the token after it run in the same update.
		/// </summary>
		public virtual void Begin()
		{}		
		public abstract bool Update();//모든 token에 update는 초기화. 주로. bool(true)는 종료 의미
		public virtual bool Tap()
		{ return false; }	//클릭시
		public virtual bool IsStartNextImmediate()//모든 액션이 시작될 수 있음
		{return false; }
		
		public FrameDataTalk frameDataTalk;
	}
	
	//<! tag에 속하지 않은 talk 글자를 처리하는 토큰
	public class TokenDataTalk : TokenData
	{
		/// <summary>
		/// Cumulative reveal time of each character in seconds, filled by AddTokenTalk.
		/// </summary>
		public float[] nextTextTimeArray;
		public string talk;
		
		private int _talkIndex;
		private bool _isAllProcessed;
		private bool _isTalkComplete;
		private float _elapsedTime;
		
		public TokenDataTalk()
		{
			
		}
		
		public override void Begin()
		{
			base.Begin();
		}
		
		/// <summary>
		/// Every character whose reveal time has passed is appended in one chunk: with times
		/// [0.075, 0.075, 0.15] and 0.1 seconds elapsed, the first two characters appear. The token
		/// finishes once all characters are shown.
		/// </summary>
		public override bool Update()
		{
			float deltaTime = TimeManager.GetUnscaledDeltaTime();

			if(this.frameDataTalk.IsTouching && !this.frameDataTalk.useStayTime)
				deltaTime *= 2.4f;

			this._elapsedTime += deltaTime;
			
			int addStartIndex = this._talkIndex;
			for (int i = this._talkIndex; i < this.talk.Length; i++)
			{
				if(this.nextTextTimeArray[i] <= this._elapsedTime)
				{
					this._talkIndex++;
				}
				else break;
			}
			
			if(addStartIndex != this._talkIndex)
			{
				frameDataTalk.AddTalk(talk.Substring(addStartIndex,
				                                     this._talkIndex - addStartIndex));
			}
			
			if(this._talkIndex >= this.talk.Length)
			{
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Shows all remaining text at once and returns false, so the frame's Tap goes on to the
		/// following tokens.
		/// </summary>
		public override bool Tap()
		{
			base.Tap();
			if (this.frameDataTalk.useStayTime)
				return false;
			
			if(this._talkIndex < this.talk.Length)
			{
				frameDataTalk.AddTalk(talk.Substring(this._talkIndex, 
				                                     this.talk.Length - this._talkIndex));
				this._talkIndex = this.talk.Length;
			}

			return false;
		}
	}
	
	//<! 표정이 떠오르면서 케릭터가 나타난다.
	public class TokenDataAlphaAppearCharacter : TokenData
	{
		public float speed;

		public TokenDataAlphaAppearCharacter()
		{
			
		}
		
		/// <summary>
		/// Hands a fade from the current alpha to 1 to UIAlphaProcessor and finishes at once,
		/// without waiting for the fade to complete.
		/// </summary>
		public override bool Update()
		{
			Singleton<UIAlphaProcessor>.Instance.Remove(Singleton<UIManager>.Instance.Dialog.textureCharacter.character.gameObject);
			Singleton<UIAlphaProcessor>.Instance.AddUI(Singleton<UIManager>.Instance.Dialog.textureCharacter.character,
			                                           Singleton<UIManager>.Instance.Dialog.textureCharacter.character.alpha, 1f, speed, null);
			return true;
		}

		/// <summary>
		/// Tapping still starts the fade, so skipping ahead does not leave the character hidden.
		/// </summary>
		public override bool Tap()
		{
			base.Tap();
			this.Update();
			return false;
		}
	}

	//<! 케릭터가 사라진다.
	public class TokenDataAlphaDisappearCharacter : TokenData
	{
		public float speed;

		public TokenDataAlphaDisappearCharacter()
		{
			
		}
		
		/// <summary>
		/// The touch mark is hidden and the dialog blur ended as soon as the fade-out starts.
		/// </summary>
		public override void Begin ()
		{
			base.Begin ();
			
			Singleton<UIManager>.Instance.Dialog.HideTouchMark();
			Singleton<UIManager>.Instance.Dialog.EndBlur(this.frameDataTalk.blurData);
		}
		
		/// <summary>
		/// Alpha falls by speed times delta each frame, about 0.053 per 16 ms frame at speed 3.33,
		/// and the token finishes once it drops below zero, clamped to 0.
		/// </summary>
		public override bool Update()
		{
			Singleton<UIManager>.Instance.Dialog.textureCharacter.character.alpha -= 
				speed * TimeManager.GetUnscaledDeltaTime();
			if(Singleton<UIManager>.Instance.Dialog.textureCharacter.character.alpha < 0.0f)
			{
				Singleton<UIManager>.Instance.Dialog.textureCharacter.character.alpha = 0.0f;
				return true;
			}
			
			return false;
		}
	}

	//<! 대화 틈틈이 터치 가능 상태로 만든다.
	public class TokenDataWaitTap : TokenData
	{
		private bool _wait = true;

		public TokenDataWaitTap() 
		{

		}

		/// <summary>
		/// The touch mark is shown only in normal mode, since stay-time pages advance on their own.
		/// </summary>
		public override void Begin ()
		{
			base.Begin ();
			if (!this.frameDataTalk.useStayTime)
				Singleton<UIManager>.Instance.Dialog.ShowTouchMark();
		}

		/// <summary>
		/// Returning true marks the tap as consumed, which stops the fast-forward loop in
		/// FrameDataTalk.Tap; the next Update then finishes this token.
		/// </summary>
		public override bool Tap ()
		{
			base.Tap ();
			_wait = false;// immediatly change to false
			Singleton<UIManager>.Instance.Dialog.HideTouchMark();
			Singleton<SoundManager>.Instance.PlaySeByAudioClip(Singleton<UIManager>.Instance.Dialog.audioClipTap);
			return true;
		}
		
		/// <summary>
		/// In stay-time mode this never finishes on its own; the timer in UpdateTokenData moves
		/// past it. Otherwise it finishes on a pending auto-next, while a touch is held, or after a
		/// tap.
		/// </summary>
		public override bool Update()
		{
			if (this.frameDataTalk.useStayTime)
				return false;
			if (this.frameDataTalk.IsAutoNext)
			{
				this.frameDataTalk.IsAutoNext = false;
				return true;
			}
			return (this.frameDataTalk.IsTouching || false == this._wait);
		}
	}
	
	//<! 색상 변경 token
	public class TokenDataColor : TokenData
	{
		public string hexString;
		
		public TokenDataColor()
		{
		}
		
		/// <summary>
		/// Writes an NGUI colour tag into the label so the text that follows takes this colour.
		/// </summary>
		public override void Begin()
		{
			base.Begin();
			this.frameDataTalk.AddTalk(string.Format("[{0}]", hexString));
		}
		
		public override bool Update()
		{
			return true;
		}
		
		public override bool IsStartNextImmediate()
		{
			return true;
		}
	}

	//<! 색상 변경 끝 token
	public class TokenDataEndColor : TokenData
	{
		public TokenDataEndColor() 
		{
		}
		
		public override void Begin()
		{
			base.Begin();
			// Writes NGUI's closing colour tag, ending the last colour change.
			this.frameDataTalk.AddTalk("[-]");
		}
		
		public override bool Update()
		{
			return true;
		}
		
		public override bool IsStartNextImmediate()
		{
			return true;
		}
	}

	//<! 대화창의 글자를 치운다.
	public class TokenDataClearText : TokenData
	{
		public TokenDataClearText() 
		{

		}
		
		public override void Begin()
		{
			base.Begin();
		}
		
		/// <summary>
		/// The label is emptied in Update rather than Begin, and the immediate start lets the next
		/// token run in the same update.
		/// </summary>
		public override bool Update()
		{			
			this.frameDataTalk.ClearTalk();
			return true;
		}
		
		public override bool IsStartNextImmediate()
		{
			return true;
		}
	}

	//<! 자동 넘기기 for playMode
	public class TokenDataAutoNext : TokenData
	{	
		public TokenDataAutoNext()
		{}
		
		/// <summary>
		/// Ends the whole frame as soon as this token is reached.
		/// </summary>
		public override bool Update()
		{
			//<! 자동으로 넘어감.
			this.frameDataTalk.AutoNext();

			return true;
		}

		/// <summary>
		/// A tap that reaches this token during fast-forward also ends the frame, and returning
		/// false lets the loop continue.
		/// </summary>
		public override bool Tap()
		{
			base.Tap();
			this.frameDataTalk.AutoNext();
			return false;
		}
		
	}

	public class TokenDataTranslateCharacter : TokenData
	{
		public Vector3		destCharacterPos;
		public Vector3		destPrevCharacterPos;
		private Vector3		_prevCharacterPos;
		private Vector3		_characterPos;		
		private float		_enterSpeed;
		private float		_outSpeed;
		private float		_enterAccel;
		private float		_outAccel;		
		private UI_Dialog	_dialog;
		
		public TokenDataTranslateCharacter()
		{
		}
		
		/// <summary>
		/// Reads both destinations from the frame again and the starting speeds from the dialog's
		/// translate settings.
		/// </summary>
		public override void Begin()
		{
			base.Begin();
			
			this._dialog = Singleton<UIManager>.Instance.Dialog;
			this.destCharacterPos		= this.frameDataTalk._destPosCharacter;
			this.destPrevCharacterPos	= this.frameDataTalk._destPosPrevCharacter;
			this._characterPos		= _dialog.textureCharacter.character.transform.localPosition;
			this._prevCharacterPos	= _dialog.texturePrevCharacter.character.transform.localPosition;
			
			this._enterSpeed		= _dialog.translateSpeedData.enterSpeed;
			this._enterAccel		= _dialog.translateSpeedData.enterAccel;
			this._outSpeed			= _dialog.translateSpeedData.outSpeed;
			this._outAccel			= _dialog.translateSpeedData.outAccel;

			if(_dialog.textureCharacter.character.flip != UIBasicSprite.Flip.Horizontally)
			{
			}

			if(_dialog.texturePrevCharacter.character.flip != UIBasicSprite.Flip.Horizontally)
			{
			}
		}

		/// <summary>
		/// A tap snaps both portraits to their destinations; Update then finishes the token on its
		/// next call.
		/// </summary>
		public override bool Tap()
		{
			base.Tap();
			_dialog.textureCharacter.character.transform.localPosition			= this.destCharacterPos;
			_dialog.texturePrevCharacter.character.transform.localPosition		= this.destPrevCharacterPos;
			return false;
		}
		
		/// <summary>
		/// Both portraits move toward their targets at speeds that grow each frame: enterSpeed 1000
		/// with an acceleration of 2000 at a 0.02 s step moves 20 units and raises the speed to
		/// 1040. The token finishes only when both positions equal their destinations exactly.
		/// </summary>
		public override bool Update()
		{
			Vector3 characterPos	= Vector3.MoveTowards(_dialog.textureCharacter.character.transform.localPosition, this.destCharacterPos, _enterSpeed * TimeManager.GetUnscaledDeltaTime());
			Vector3 prevCharacterPos= Vector3.MoveTowards(_dialog.texturePrevCharacter.character.transform.localPosition, this.destPrevCharacterPos, _outSpeed * TimeManager.GetUnscaledDeltaTime());

			_dialog.textureCharacter.character.transform.localPosition			= characterPos;
			_dialog.texturePrevCharacter.character.transform.localPosition		= prevCharacterPos;

			_enterSpeed += _dialog.translateSpeedData.enterAccel * TimeManager.GetUnscaledDeltaTime();
			_outSpeed += _dialog.translateSpeedData.outAccel * TimeManager.GetUnscaledDeltaTime();

			return (characterPos.Equals(this.destCharacterPos) && prevCharacterPos.Equals(this.destPrevCharacterPos));
		}
	}
	//<! ***************************************<!tokenData>******************************************//

	public class LastSpaceIndexData
	{
		/// <summary>
		/// Index of the space within _simulateString, used for the line-break edit.
		/// </summary>
		public	int				simulateLastSpaceIndex	= -1;
		/// <summary>
		/// Index of the space within tempTalk, or within tokenDataTalk's text once that token holds
		/// it.
		/// </summary>
		public	int				lastSpaceIndex			= -1;
		/// <summary>
		/// Position of the space in the talk string, where InitTalk rewinds when a page has to be
		/// cut inside a flushed token.
		/// </summary>
		public	int				talkIndex				= -1;
		public	int				lineCount				= -1;
		/// <summary>
		/// Text token that now holds the space, or null while the space is still in tempTalk.
		/// </summary>
		public	TokenDataTalk	tokenDataTalk			= null;

		/// <summary>
		/// Resets every field except lineCount.
		/// </summary>
		public void Clear()
		{
			tokenDataTalk			= null;
			lastSpaceIndex			= -1;
			simulateLastSpaceIndex	= -1;
			talkIndex				= -1;
		}
	}

	#region TextTagType.
	/// <summary>
	/// InitTalk matches tag text against these names by prefix, and Count bounds that search.
	/// </summary>
	public enum TextTagType
	{
		WaitTap = 0,	//<! 사용자 터치 대기.		
		Color,			//<! 글자 색상 변경 [Color: r, g, b, a]
		EndColor,		//<! 색상 변경 중지.
		ClearText,		//<! 대화창 을 치운다.
		AlphaAppearCharacter,	//<! [AlphaAppearCharacter: 1.0f] 지정 시간으로 떠오른다.((1/aplhaAppearTime) * deltaTime 만큼 속도를 가진다.)
		AlphaDisappearCharacter,//<! [AlphaDisappear] 저장된 시간으로 사라진다.
		AutoNext,		//<! 바로 넘어간다.
		TranslateCharacter,	//<! 캐릭터가 이동한다.
		Count,
	}
	
	/// <summary>
	/// Direction of a blur or alpha change.
	/// </summary>
	public enum EffectState
	{
		None,
		Increase,
		Decrease,
	}
	#endregion TextTagType.

	/// <summary>
	/// None means no closed-eye overlay was found, so the frame does not blink.
	/// </summary>
	enum EyeState
	{
		None,
		Open,
		Close,
	}
}
