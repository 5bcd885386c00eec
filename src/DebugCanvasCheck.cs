/*
 * Runs in the editor too and, every frame, copies the canvas rect's size onto its own rect
 * whenever they differ; it does nothing while either reference is unset.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DebugCanvasCheck : MonoBehaviour
{
  public RectTransform myRect;
  public RectTransform canvasRect;

  void Update()
  {
    if (myRect == null || canvasRect == null) {
      return;
    }

    if (myRect.sizeDelta.x != this.canvasRect.sizeDelta.x ||
        myRect.sizeDelta.y != this.canvasRect.sizeDelta.y) {
      myRect.sizeDelta = this.canvasRect.sizeDelta;
    }
  }
}
