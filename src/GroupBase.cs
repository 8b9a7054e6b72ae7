/*
 * Abstract ObjBase subtype that adds an inspector fold-out flag and has a protected constructor.
 */
using UnityEngine;

public abstract class GroupBase : ObjBase
{
    public bool foldOut;    // 에디터에서만 사용한다.

    protected GroupBase()
    {
    }
}
