/*
 * Lets the player spin a set of transforms around the world up axis by dragging the mouse, once a
 * press raycasts onto the given layers. It can also ease them back to the rotations captured in
 * Awake. RotateObjectToOriginalPosition turns manual rotation off and starts that per-frame
 * return, and nothing here turns manual rotation back on.
 */
using UnityEngine;

public class RotateObject : MonoBehaviour {

    // PUBLIC
    public Camera cameraViewer;
    public LayerMask checkRayCollisionAgainst;
    public Transform[] objectsToRotate;


    // PRIVATE
    private bool enableDrag;
    private Quaternion[] originalRotations;
    private Vector3 lastMousePosition;
    private bool rotateToOriginal;
    private bool enableManualRotation = true;
    private float returnToOriginalRotationSpeed = 10;

    public bool isDragging;
    public float rotationSpeed = 1;

	
  	void Awake () {

        //// cache camera
        if (cameraViewer == null) {
            cameraViewer = Camera.main;
        }

        if (cameraViewer == null) {
            Debug.LogError("[ERROR] There is no camera to shoot rays from");
        }

        // Rotations are stored by index, so objectsToRotate must keep the same order and length
        // after Awake.
        originalRotations = new Quaternion[objectsToRotate.Length];

        for (int i = 0; i < objectsToRotate.Length; i++)
        {
            originalRotations[i] = objectsToRotate[i].transform.rotation;
        }
    }


    void Update () {

        isDragging = enableDrag;

        if (rotateToOriginal)
        {
            for (int i = 0; i < objectsToRotate.Length; i++)
            {
                // The factor is deltaTime times speed. At speed 10 and 60 fps, each frame closes
                // about a sixth of the remaining angle.
                objectsToRotate[i].rotation = Quaternion.Lerp(objectsToRotate[i].rotation, originalRotations[i], Time.deltaTime * returnToOriginalRotationSpeed);
            }
        }

        if (!enableManualRotation)
            return;
        
        // If MBD
        if (Input.GetMouseButtonDown(0)) {

            Ray ray = cameraViewer.ScreenPointToRay(Input.mousePosition);

            RaycastHit hit;
            
            // If Hit
            if (Physics.Raycast(ray, out hit, 999999, checkRayCollisionAgainst)) {
                enableDrag = true;
                lastMousePosition = Input.mousePosition;
            }
        }
        
        if (Input.GetMouseButtonUp(0)) {
            enableDrag = false;
        }
        
        // Drag
        if (enableDrag) {
            Vector3 difference = Input.mousePosition - lastMousePosition;

			foreach(Transform tempTransform in objectsToRotate)
			{
				// The horizontal mouse delta sets the angle. Moving 20 pixels right at speed 1
				// with deltaTime 0.02 rotates by -0.4 degrees about up.
				tempTransform.Rotate(Vector3.up, Time.deltaTime * rotationSpeed * -difference.x);
			}
		}
        
        // Updated every frame, even when not dragging, so each drag delta is measured only from
        // the previous frame.
        lastMousePosition = Input.mousePosition;
    }

    public void RotateObjectToOriginalPosition(float _speed)
    {
        rotateToOriginal = true;
        enableManualRotation = false;
        returnToOriginalRotationSpeed = _speed;
    }
}
