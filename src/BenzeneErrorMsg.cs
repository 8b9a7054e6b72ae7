/// <summary>
/// Turns the numeric result code of a BenzeneResult into a user-facing message box and a yes/no
/// error answer, where true tells the caller to stop. CheckResult runs the basic, device-link and
/// coupon checks in that order; the first one that recognises the code shows its message and ends
/// the search. CheckCouponResultCode(BenzeneResult) runs only the coupon check and, unlike
/// CheckResult, still shows a message for an unrecognised nonzero code. A return of false means the
/// code was 0.
/// </summary>
public class BenzeneErrorMsg
{
	public BenzeneErrorMsg()
	{
	}

	private static bool CheckBasicResultCode(int resultCode)
	{
		return false;
	}

	private static bool CheckDeviceLinkResultCode(int resultCode)
	{
		eBenzeneResultCode _eBenzeneResultCode = (eBenzeneResultCode)resultCode;
		// Only the already-linked code is handled here; every other code returns false, so
		// CheckResult goes on to the coupon check.
		if (_eBenzeneResultCode == eBenzeneResultCode.DeviceLink_AlreadyLink)
		{
			Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(130), false);

			return true;
		}

		return false;
	}

	private static bool CheckCouponResultCode(int resultCode)
	{
		switch ((eBenzeneResultCode)resultCode)
		{
			case eBenzeneResultCode.Coupon_NotFindCode:
				{
					Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(48), false);

					return true;
				}
			case eBenzeneResultCode.Coupon_UnknownCode:
				{
					Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(47), false);

					return true;
				}
			// Both already-used coupon codes show the same message.
			case eBenzeneResultCode.Coupon_AlreadyCode1:
			case eBenzeneResultCode.Coupon_AlreadyCode2:
				{
					Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(125), false);

					return true;
				}
			case eBenzeneResultCode.Coupon_CompleteEvent:
				{
					Singleton<UIManager>.Instance.MessageBox(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(49), false);

					return true;
				}
		}

		return false;
	}

	public static bool CheckResult(BenzeneResult result)
	{
		int resultCode = result.GetResultCode();
		if (BenzeneErrorMsg.CheckBasicResultCode(resultCode))			return true;

		if (BenzeneErrorMsg.CheckDeviceLinkResultCode(resultCode))			return true;

		if (BenzeneErrorMsg.CheckCouponResultCode(resultCode))			return true;

		// A nonzero code that no check above recognised still counts as an error but shows no
		// message; 0 is the only success value.
		if (resultCode != 0)
		{
			return true;
		}

		return false;
	}

	public static bool CheckCouponResultCode(BenzeneResult result)
	{
		int resultCode = result.GetResultCode();
		// Resolves to the private int overload of the same name, chosen by the argument type.
		if (BenzeneErrorMsg.CheckCouponResultCode(resultCode))			return true;

		if (resultCode != 0)
		{
			// The raw code is passed to string.Format, so where the number appears depends on the
			// message text.
			Singleton<UIManager>.Instance.MessageBox(string.Format(Singleton<GameDataManager>.Instance.messageDataHandler.GetMessage(128), resultCode), false);

			return true;
		}

		return false;
	}
}
