/*
 * Each frame, sizes the UIPanel clip area to the screen strip below the cube container's top edge,
 * or the strip above it when inverse is set. Start replaces the container and panel fields set in
 * the inspector.
 */
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
[ExecuteInEditMode]
public class UICubeContainerAnchor : MonoBehaviour
{
  public bool inverse = false;
  public CubeContainer cubeContainer;
  public UIPanel panel;
  public UnityEngine.Camera camera;
  public bool showGizmos;

  void Start()
  {
    cubeContainer = CubeContainer.activeInstance;
    panel = this.GetComponent<UIPanel>();
  }

  void Update()
  {
    float containerEnd = cubeContainer.ScreenPercentFromBottom();

    float vPortStart = inverse ? containerEnd : 0f;
    float vPortEnd = inverse ? 1f : containerEnd;

    // Viewport corners at depth 4 become world points, and dividing by the x scale turns them into
    // panel-local sizes.
    Vector3 panelBottom = camera.ViewportToWorldPoint(new Vector3(0f, vPortStart, 4f)) / transform.lossyScale.x;
    Vector3 panelTop = camera.ViewportToWorldPoint(new Vector3(1f, vPortEnd, 4f)) / transform.lossyScale.x;

    Vector3 dif = panelTop - panelBottom;

    Vector3 pos = (panelBottom + panelTop) * 0.5f;

    // clipRange holds centre x, centre y, width and height, with centre x fixed at 0.
    Vector4 newPos;
    newPos.x = 0;
    newPos.y = pos.y;
    newPos.z = dif.x;
    newPos.w = dif.y;
    panel.clipRange = newPos;
  }
}
