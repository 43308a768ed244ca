/*
 * Draws the box collider as a gizmo cube tinted with triggerColor and keeps a list of the
 * colliders currently inside the trigger.
 */
using UnityEngine;
using System.Collections.Generic;

public class TriggerColor : MonoBehaviour
{
    public Color triggerColor;

    private BoxCollider boxCollider = null;
    private Color currentColor;
    private List<Collider> insideTrigger = new List<Collider>();

    void OnDrawGizmos()
    {
        if (boxCollider == null)
        {
            boxCollider = GetComponent<BoxCollider>();
        }

        currentColor = triggerColor;

        // While any collider is inside, the alpha is forced to 0.8, so an occupied trigger draws
        // differently from an empty one.
        if (insideTrigger.Count > 0)
        {
            currentColor = new Color(triggerColor.r, triggerColor.g, triggerColor.b, 0.8f);
        }

        Gizmos.color = currentColor;
        // The local-to-world matrix lets the collider's local center and size be drawn moved,
        // rotated and scaled with the object.
        Gizmos.matrix = transform.localToWorldMatrix;

        Gizmos.DrawCube(boxCollider.center, boxCollider.size);
    }

    void OnTriggerEnter(Collider _col)
    {
        insideTrigger.Add(_col);
    }

    void OnTriggerExit(Collider _col)
    {
        insideTrigger.Remove(_col);
    }

}
