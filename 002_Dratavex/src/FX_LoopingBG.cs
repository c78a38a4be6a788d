/*
 * Turns each direct child of this object into an endless scrolling strip. Start finds the camera
 * through the nearest View above, fills each child with enough clones of itself to cover twice the
 * screen's right-edge x, and hides the child's own renderer. Update shifts every clone along x and
 * moves whichever clone has left the row to its other end, so sibling order always matches
 * left-to-right order.
 */
using UnityEngine;


public class FX_LoopingBG : MonoBehaviour
{
    private Camera viewCamera;
    private float parentScaleFactor;

    Transform[] loopTargets;

    public float speed;
    public float choke = 0.1f;
    private float moveAmount;

    public enum Direction { left, right };
    public Direction direction;
    private bool startTreadmill = false;

    private Transform lastChild;
    private Transform firstChild;

    private float largestObjectWidth;

    private Vector2 screenBounds;

    private void Start()
    {
        // World widths are divided by this to get local offsets, so Start assumes the object has a
        // parent.
        parentScaleFactor = transform.parent.localScale.x;
        viewCamera = FindShotCamera();
        screenBounds = viewCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, viewCamera.transform.position.z));

        loopTargets = new Transform[transform.childCount];

        for (int i = 0; i < loopTargets.Length; i++)
        {
            loopTargets[i] = transform.GetChild(i);
            LoadChildren(loopTargets[i].gameObject);
        }
        startTreadmill = true;
    }

    private void LoadChildren(GameObject obj)
    {
        // choke pulls the clones that many units closer than their true width. The maximum only
        // grows, so children processed earlier use the maximum known at their turn.
        float objectWidth = GetObjWidth(obj) - choke;
        if (objectWidth > largestObjectWidth)
        {
            largestObjectWidth = objectWidth;
        }

        // Example: right edge at x = 9, tile width 4 and scale 1 give ceil(18 / 4) = 5 clones.
        int childrenCount = (int)Mathf.Ceil(screenBounds.x * 2 / largestObjectWidth / parentScaleFactor);

        // Cloning a template first keeps later clones from copying the earlier clones already
        // parented under obj.
        GameObject copy = Instantiate(obj);
        for (int i = 0; i < childrenCount; i++)
        {
            GameObject c = Instantiate(copy);
            c.transform.SetParent(obj.transform);
            c.transform.localScale = Vector3.one;
            c.transform.localPosition = new Vector3(largestObjectWidth * i / parentScaleFactor, 0, 0);
            c.name = obj.name + i;
        }
        Destroy(copy);

        HideOriginal(obj);
    }

    void Update()
    {
        if (startTreadmill)
        {
            if (direction == Direction.left)
            {
                // speed is applied per frame, not scaled by delta time; left moves the clones
                // toward negative x.
                moveAmount = speed * -1;
            }
            else
            {
                moveAmount = speed;
            }

            for (int i = 0; i < loopTargets.Length; i++)
            {
                lastChild = loopTargets[i].GetChild(loopTargets[i].childCount - 1);
                firstChild = loopTargets[i].GetChild(0);

                for (int j = 0; j < loopTargets[i].childCount; j++)
                {
                    Transform ch = loopTargets[i].GetChild(j);
                    ch.localPosition = new Vector3(ch.localPosition.x + moveAmount, ch.localPosition.y, ch.localPosition.z);
                }

                //detect if camera view has a pass with the children objects, and move them to back of line
                if (direction == Direction.left)
                {
                    // Once the first clone is a full tile left of local 0, it jumps to one tile
                    // right of the last clone. At most one clone per row is recycled each frame.
                    if (firstChild.localPosition.x <= largestObjectWidth / parentScaleFactor * -1)
                    {
                        firstChild.localPosition = new Vector3(lastChild.localPosition.x + largestObjectWidth / parentScaleFactor, 0, 0);
                        firstChild.SetAsLastSibling();
                    }
                }
                else
                {
                    // Mirror case: when the first clone reaches local 0, the last clone jumps to
                    // one tile left of it.
                    if (firstChild.localPosition.x >= 0)
                    {
                        lastChild.localPosition = new Vector3(firstChild.localPosition.x - largestObjectWidth / parentScaleFactor, 0, 0);
                        lastChild.SetAsFirstSibling();
                    }
                }
            }
        }
    }      

    private Camera FindShotCamera()
    {
        Transform controlTrans = transform;

        View shotViewControl = null;
        // The search checks this object first, then its ancestors. With no View above,
        // controlTrans becomes null and the loop throws.
        while (shotViewControl == null)
        {
            shotViewControl = controlTrans.GetComponent<View>();
            controlTrans = controlTrans.parent;
        }
        return shotViewControl.Cam;
    }

    private float GetObjWidth(GameObject obj)
    {
        // A SpriteRenderer takes priority over a MeshRenderer; -1 is returned, with an error, when
        // neither exists.
        if (obj.GetComponent<SpriteRenderer>())
        {
            return obj.GetComponent<SpriteRenderer>().bounds.size.x;
        }
        else if (obj.GetComponent<MeshRenderer>())
        {
            return obj.GetComponent<MeshRenderer>().bounds.size.x;
        }

        Debug.LogError("trying to loop " + obj.name + " which does not have sprite or mesh renderer");
        return -1;
    }

    private void HideOriginal(GameObject obj)
    {
        if (obj.GetComponent<SpriteRenderer>())
        {
            obj.GetComponent<SpriteRenderer>().enabled = false;
        }
        else if (obj.GetComponent<MeshRenderer>())
        {
            obj.GetComponent<MeshRenderer>().enabled = false;
        }
    }
}
