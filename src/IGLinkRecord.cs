/*
 * Contract with two parameterless calls, one to start recording and one to stop it.
 */
using UnityEngine;

public interface IGLinkRecord
{
	void startRecord();
	void stopRecord();
}
