/*
 * Switches a button between a connected and a disabled look by turning one of two objects on and
 * the other off.
 */
using UnityEngine;

public class UISignButton : MonoBehaviour
{
    public UILabel label;
    public GameObject objConnected;
    public GameObject objDisabled;

    public void SetConnected(bool connected)
    {
        objDisabled.SetActive(!connected);
        objConnected.SetActive(connected);
    }

    public void SetConnected()
    {

    }

    public void SetDisabled()
    {
        objDisabled.SetActive(true);
        objConnected.SetActive(false);
    }
}
