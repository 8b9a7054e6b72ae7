/*
 * Relays press, drag, scroll and pan events to the assigned UIDragScrollView while this component
 * is enabled, and can switch itself off after a release.
 */
using UnityEngine;


public class UIDragScrollViewDelegate : MonoBehaviour {
  public UIDragScrollView dragScrollView;
  public bool

      releseOnDisable;


  private void OnEnable() {
  }
  public void OnPress(bool pressed) {
    // The cast to Object uses Unity's null check, so a destroyed target is skipped as well as an
    // unassigned one.
    if (!enabled || null == (Object)dragScrollView) return;
    dragScrollView.OnPress ( pressed );
    // The release is forwarded first, then later events are dropped until something re-enables
    // this component.
    if(!pressed && releseOnDisable ) enabled = false;
  }
  void OnDrag(Vector2 delta) {
    if (!enabled || null == (Object)dragScrollView) return;
    dragScrollView.OnDrag ( delta );
  }
  void OnScroll(float delta ) {
    if (!enabled || null == (Object)dragScrollView ) return;
    dragScrollView.OnScroll ( delta );
  }
  public void OnPan(Vector2 delta) {
    if (!enabled || null == (Object)dragScrollView ) return;
    dragScrollView.OnPan ( delta );
  }
}
