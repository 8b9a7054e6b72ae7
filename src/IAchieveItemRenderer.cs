/*
 * Contract for objects that refresh themselves through a single parameterless UpdateData call.
 */
using UnityEngine;

public interface IAchieveItemRenderer
{
	void UpdateData();
}
