/*
 * Holds one RuntimeAnimatorController reference in a plain class with no behaviour of its own.
 */
using UnityEngine;

//RuntimeAnimatorを入れておくためのクラス
public class ChangeAnimatorController
{
    public RuntimeAnimatorController animatorController;
}
