/*
 * Holds the login response, null until a caller stores one.
 */
using UnityEngine;

public class LoginInfo
{
    public cGC_VALRARIX_LOGIN_RES valrarixLoginRes = null;
}
