/*
 * Lets a pointer drag a thumb along this object's collider and reports the position as a value
 * from 1 to 0. Presses that hit the collider start a drag. While it lasts, the thumb follows the
 * pointer, clamped to the collider. A position within whiteSize of the right end sends SetWhite;
 * any other position sends OnDrag to sibling picker components. SetDragPoint runs the mapping in
 * reverse to place the thumb from a color value.
 */
using System.Linq;
using UnityEngine;

public class HueDraggable : MonoBehaviour
{
    public bool fixX = false;
    public bool fixY = false;
    public float extra = 0.0f;

    public Transform thumb;
    public GameObject white;

    bool dragging = false;

    /// <summary>
    /// Sizes are measured once in Awake; colSize is the collider width less extra.
    /// </summary>
    float colSize;
    float halfColSize;
    float whiteSize;

    // Use this for initialization
    void Awake ()
    {
        whiteSize = white.GetComponent<Renderer>().bounds.size.x;
        colSize = this.GetComponent<Collider>().bounds.size.x - extra;
        halfColSize = colSize * 0.5f;
    }

	void Update ()
    {
        // A drag starts only when the press raycast hits this collider within 100 units, so
        // presses elsewhere end any drag.
        if (Input.GetMouseButtonDown(0))
        {
            dragging = false;

            Ray ray = Scene.PopupCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            if (this.GetComponent<Collider>().Raycast(ray, out hit, 100.0f) == true)
            {
                dragging = true;
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            dragging = false;
        }

        if (dragging == true && Input.GetMouseButton(0))
        {
            Vector3 pos = Scene.PopupCamera.ScreenToWorldPoint(Input.mousePosition);
            // Snapping to the collider bounds keeps the thumb on the bar when the pointer leaves
            // it.
            pos = this.GetComponent<Collider>().ClosestPointOnBounds(pos);

            SetThumbPosition(pos);

            // The rightmost whiteSize of the bar selects white instead of a hue.
            if (thumb.localPosition.x > (halfColSize - whiteSize))
            {
                Scene.SendMessage<PlayBGColorPopupHandler>("SetWhite");
            }
            else
            {
                // Maps local x onto a value from 1 to 0 from left to right. With colSize 4, x = -2
                // gives 1, x = 0 gives 0.5, and x = 2 gives 0. The hue picker reads only x; the brightness
                // picker reads y too.
                Vector3 designatedPos = (Vector3.one - (thumb.localPosition + (Vector3.right * halfColSize))/ colSize);

                SendMessage("OnDrag", designatedPos);
            }
        }
    }

    void SetDragPoint(Vector3 point)
    {
        // Inverse of the Update mapping: a value of 1 lands on bounds.min and 0 lands colSize
        // further along. With colSize 4 and min x of -2, a value of 0.5 gives x = 0.
        point = (Vector3.one - point) * colSize + this.GetComponent<Collider>().bounds.min;

        SetThumbPosition(point);
    }

    void SetThumbPosition(Vector3 point)
    {
        // fixX and fixY keep the thumb's current coordinate on that axis.
        thumb.position = new Vector3(fixX ? thumb.position.x : point.x, fixY ? thumb.position.y : point.y, thumb.position.z);
        Vector3 pos = thumb.localPosition;

        // Local x is clamped to the range from -halfColSize to halfColSize.
        pos.x = Mathf.Min(pos.x, halfColSize);
        pos.x = Mathf.Max(pos.x, -halfColSize);

        thumb.localPosition = pos;
    }
}
