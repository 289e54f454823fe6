/*
 * Keeps an on-screen arrow pointing toward this object. Start moves the pointer under the UI
 * rectangle and resets its position and scale. Each Update projects a point up to 300 units from
 * the camera toward the object and maps it to coordinates around the rectangle's center. It then
 * clamps that point inside the rectangle and turns the arrow by the point's angle from the center.
 * The arrow is hidden when there is no main camera, while the game is paused, or beyond the
 * distance limit.
 */
using UnityEngine;
using UnityEngine.UI;

public class PortalPointer : MonoBehaviour
{
    [SerializeField]
    private RectTransform rectTransform;

    private Vector2 uiOffset;

    [SerializeField]
    private RectTransform pointerImageTran;

    [SerializeField]
    private Transform pointerTran;

    /// <summary>
    /// The pointer is shown only while distFromPortal is at most this value.
    /// </summary>
    private float maxDistanceToShowFrom = 400;


    // Use this for initialization
    void Start ()
    {
        pointerTran.transform.parent = rectTransform.transform;
        // Drawn after its siblings, so it appears on top of them.
        pointerTran.SetAsLastSibling();

        pointerTran.transform.localPosition = Vector3.zero;
        pointerTran.transform.localScale = Vector3.one;
        pointerImageTran.transform.localScale = Vector3.one;
    }

    // Update is called once per frame    
    void Update ()
    {
        if (Camera.main != null && !GameData.IsPaused)
        {
            // MoveTowards keeps the projected point no farther than 300 units from the camera.
            Vector2 viewpos = Camera.main.WorldToViewportPoint(Vector3.MoveTowards(Camera.main.transform.position, transform.position, 300));
            // Viewport values from 0 to 1 become offsets from the rectangle's center. For example,
            // 0.5 maps to 0 and 1 maps to half the width or height.
            Vector2 UIpos = new Vector2((viewpos.x * rectTransform.sizeDelta.x) - (rectTransform.sizeDelta.x * 0.5f), (viewpos.y * rectTransform.sizeDelta.y) - (rectTransform.sizeDelta.y * 0.5f));

            // The full distance minus the absolute height difference. A portal 400 units away
            // horizontally and 300 below gives 500 minus 300, which is 200.
            float distFromPortal = Mathf.Abs((Camera.main.transform.position - transform.position).magnitude - Mathf.Abs(Camera.main.transform.position.y - transform.position.y));
            if (distFromPortal > maxDistanceToShowFrom)
            {
                pointerImageTran.gameObject.SetActive(false);
            }
            else
            {
                pointerImageTran.gameObject.SetActive(true);
            }

            // Centered at zero with 89 percent of the rectangle's size. ClosestPoint leaves points
            // inside unchanged and pulls outside points to the edge, which keeps the arrow on
            // screen.
            Bounds bounds = new Bounds(Vector3.zero, new Vector3(rectTransform.rect.width * 0.89f, rectTransform.rect.height * 0.89f, 0));
            
            pointerImageTran.anchoredPosition = bounds.ClosestPoint(UIpos);

            // The angle of the clamped position from the center, in degrees. The z rotation below
            // adds a 90 degree offset to it.
            float angle = Mathf.Atan2(pointerImageTran.anchoredPosition.y, pointerImageTran.anchoredPosition.x) * Mathf.Rad2Deg;
            pointerImageTran.localRotation = Quaternion.Euler(new Vector3(0, 0, angle + 90));
        }
        else
        {
            pointerImageTran.gameObject.SetActive(false);
        }

    }
}
