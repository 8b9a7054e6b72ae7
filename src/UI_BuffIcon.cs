/*
 * Drives one buff icon. Initialize tints IconSprite by using the buff's type as an index into
 * BuffColor, then shows the enable effect for EnableFxTime seconds. Release shows the disable
 * effect; after DisableFxTime seconds, DisableFxOff hides it, passes the buff to OnDisableFxEnd
 * and clears Buff. An out-of-range type index leaves the icon untinted and skips the enable
 * effect.
 */
using UnityEngine;

public class UI_BuffIcon : UnityEngine.MonoBehaviour {
	public Buff Buff;
	public Transform IconTranform;
	public UISprite IconSprite;
	public GameObject IconEnableFX;
	public GameObject IconDisableFX;

	public float EnableFxTime;
	public float DisableFxTime;
	public Color[] BuffColor = new Color[41];

	public System.Action<Buff> OnDisableFxEnd;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Initialize(Buff buff)
	{
		Buff = buff;
		int buffIndex = (int)buff.originBuffData.buffType;

		if (buffIndex < 0 || buffIndex >= BuffColor.Length)
			return;
				
		IconSprite.color = BuffColor [buffIndex];

		IconEnableFX.SetActive (true);		
		Invoke ("EnableFxOff", EnableFxTime);
	}

	void EnableFxOff()
	{
		IconEnableFX.SetActive (false);
	}

	void DisableFxOff()
	{
		IconDisableFX.SetActive(false);
		if (OnDisableFxEnd != null)
			OnDisableFxEnd (Buff);
		Buff = null;
	}

	public void Release()
	{
		IconDisableFX.SetActive(true);
		Invoke("DisableFxOff", DisableFxTime);
	}

	public void OnDestroy()
	{
		EnableFxOff ();
		DisableFxOff ();
	}
}
