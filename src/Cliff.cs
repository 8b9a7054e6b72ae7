/*
 * Object reporting itself as EObjType.Unit; its Init, UpdateObj and trigger handler do nothing,
 * leaving only a drag flag and a texture.
 */
using UnityEngine;

public class Cliff : ObjBase
{
    public bool isDrag;
    public Texture playerTexture;           //Cliff 오브젝트 중 플레이어가 등장하는 부분의 텍스쳐

    public override EObjType GetType()
    {
        return EObjType.Unit;
    }

    public override void Init()
    {

    }

    public override void UpdateObj(float deltaTime)
    {

    }

    void OnTriggerEnter2D(Collider2D collider)
    {
    }

}
