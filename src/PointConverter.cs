/*
 * Scatters a pool of UI image copies around a clicked screen point or a world object and flies
 * them into a destination transform. Start puts a trigger CircleCollider2D on the destination and
 * builds the pool of numberOfInstances inactive copies. Every ClickedPoint variant needs that
 * pool, since it indexes copies up to numberOfInstances. The click methods activate each copy and
 * place it at a random offset within distanceSiblings of the point. They then start Animation,
 * which moves all copies toward destinationPoint each frame, hides each one that arrives, and ends
 * when none is active.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using Random = UnityEngine.Random;

public class PointConverter : MonoBehaviour {

    /// <summary>
    /// Inspector settings for one effect: instance is the prefab copied into the pool and must
    /// carry an Image, numberOfInstances is both the pool size and the number of copies placed per
    /// click, and animationSpeed is the step per frame used by the move loops.
    /// </summary>
    [Serializable]
    public class PointerData
    {
        public GameObject instance;
        public Transform destinationPoint;
        public int numberOfInstances;
        public float animationSpeed;
        public float multiplierDestinationDistance;
        public float answerTime;
        public Vector2 keyZone, distanceSiblings;
    }

    public Transform parent;

    /// <summary>
    /// Holds the pooled copies; SetObjectPool replaces it as a whole, and copies are reused by
    /// toggling their active state.
    /// </summary>
    private List<GameObject> _animObjects = new List<GameObject>();

    public PointerData pointer;

    float _speeder;

    bool enable_anim;

    public Camera camera;

    public Canvas canvas;

    public AnimationCurve speedAnimationCurve;

    // Use this for initialization
    void Start () {
        pointer.destinationPoint.gameObject.AddComponent<CircleCollider2D>();
        pointer.destinationPoint.gameObject.GetComponent<CircleCollider2D>().isTrigger = true;

        // The pool is built here, so a click method called before Start would index an empty list.
        SetObjectPool();
	}
	
	// Update is called once per frame
	void Update () {	
	}

    void UpdateAnimation()
    {
        for (int i = 0; i < _animObjects.Count; i++)
        {
            _animObjects[i].transform.position = Vector3.MoveTowards(_animObjects[i].transform.position, pointer.destinationPoint.position, pointer.animationSpeed);

            float _distance = Mathf.Floor(Vector3.Distance(pointer.destinationPoint.position, _animObjects[i].transform.position));

            if (_animObjects[i].transform.position.Equals(pointer.destinationPoint.position))
                _animObjects[i].SetActive(false);

            Debug.Log("DISTANCIA: " + _distance.ToString());
        }
    }

    public void ClickedPointUIOverlay()
    {
        RectTransform canvasRect = canvas.GetComponent<RectTransform>();
        Vector2 local = camera.ScreenToViewportPoint(Input.mousePosition);
        Vector2 local1 = Input.mousePosition;
    }

    public void ClickedPointUICamera()
    {
        RectTransform canvasRect = canvas.GetComponent<RectTransform>();
        Vector2 local = camera.ScreenToViewportPoint(Input.mousePosition);
        Vector2 local1 = Input.mousePosition;

        for (int i = 0; i < pointer.numberOfInstances; i++)
        {
            if (!_animObjects[i].activeInHierarchy)
                _animObjects[i].SetActive(true);

            // Subtracting half the canvas size moves the origin from the screen's bottom-left
            // corner to the canvas centre, then distanceSiblings is added once. Example: a canvas
            // of 800x600, the mouse at 500,400 and distanceSiblings 20,10 give clamp 120,110.
            Vector2 clamp = new Vector2((local1.x - (canvasRect.sizeDelta.x * 0.5f)) + pointer.distanceSiblings.x, (local1.y - canvasRect.sizeDelta.y * 0.5f) + pointer.distanceSiblings.y);
            // The inner call picks a value up to distanceSiblings either side of clamp, and the
            // outer one picks between clamp and that value. With the numbers above, x lands
            // between 100 and 140 and y between 100 and 120, more often near clamp.
            Vector2 newPos = new Vector2(PosRandomizer(clamp.x, PosRandomizer(clamp.x + pointer.distanceSiblings.x, clamp.x - pointer.distanceSiblings.x)), PosRandomizer(clamp.y, PosRandomizer(clamp.y + pointer.distanceSiblings.y, clamp.y - pointer.distanceSiblings.y)));
            // anchoredPosition is measured from the copy's anchors, so the result depends on how
            // the copy sits under parent.
            _animObjects[i].GetComponent<Image>().rectTransform.anchoredPosition = newPos;
        }

        StartCoroutine(Animation());
    }

    /// <summary>
    /// Same placement as ClickedPointUICamera, starting from the raw mouse position.
    /// </summary>
    public void ClickedPoint()
    {
        RectTransform canvasRect = canvas.GetComponent<RectTransform>();
        Vector2 local = camera.ScreenToViewportPoint(Input.mousePosition);
        Vector2 local1 = Input.mousePosition;

        for (int i = 0; i < pointer.numberOfInstances; i++)
        {
            if (!_animObjects[i].activeInHierarchy)
                _animObjects[i].SetActive(true);

            Vector2 clamp = new Vector2((local1.x - (canvasRect.sizeDelta.x * 0.5f)) + pointer.distanceSiblings.x, (local1.y - canvasRect.sizeDelta.y * 0.5f) + pointer.distanceSiblings.y);
            Vector2 newPos = new Vector2(PosRandomizer(clamp.x, PosRandomizer(clamp.x + pointer.distanceSiblings.x, clamp.x - pointer.distanceSiblings.x)), PosRandomizer(clamp.y, PosRandomizer(clamp.y + pointer.distanceSiblings.y, clamp.y - pointer.distanceSiblings.y)));
            _animObjects[i].GetComponent<Image>().rectTransform.anchoredPosition = newPos;
        }

        StartCoroutine(Animation());
    }

    public void ClickedPoint(Transform _birth)
    {
        RectTransform canvasRect = canvas.GetComponent<RectTransform>();
        Vector2 local = camera.ScreenToViewportPoint(Input.mousePosition);
        // The world object is turned into a screen point through camera, so the copies burst from
        // where that object is drawn.
        Vector2 local1 = camera.WorldToScreenPoint(_birth.position);

        for (int i = 0; i < pointer.numberOfInstances; i++)
        {
            if (!_animObjects[i].activeInHierarchy)
                _animObjects[i].SetActive(true);

            Vector2 clamp = new Vector2((local1.x - (canvasRect.sizeDelta.x * 0.5f)) + pointer.distanceSiblings.x, (local1.y - canvasRect.sizeDelta.y * 0.5f) + pointer.distanceSiblings.y);
            Vector2 newPos = new Vector2(PosRandomizer(clamp.x, PosRandomizer(clamp.x + pointer.distanceSiblings.x, clamp.x - pointer.distanceSiblings.x)), PosRandomizer(clamp.y, PosRandomizer(clamp.y + pointer.distanceSiblings.y, clamp.y - pointer.distanceSiblings.y)));
            _animObjects[i].GetComponent<Image>().rectTransform.anchoredPosition = newPos;
        }

        StartCoroutine(Animation());
    }

    /// <summary>
    /// Lerps the copies toward points on a ring scaled by destiny, which is distanceSiblings plus
    /// half of initialPoint, and starts Animation once pointsAchieved reaches the number of copies.
    /// </summary>
    IEnumerator InitialAnimation(Vector3 initialPoint)
    {
        Vector3 destiny = new Vector3(pointer.distanceSiblings.x + (initialPoint.x / 2), pointer.distanceSiblings.y + (initialPoint.y / 2));
        List<GameObject> _objs = new List<GameObject>(_animObjects);

        int rotateCount = _objs.Count;
        // Integer division spaces the copies: eight copies give 45 per step, and an empty pool
        // throws DivideByZeroException here.
        int rotateTerms = 360 / rotateCount;
        int pointsAchieved = 0;

        while (true)
        {
            for (int i = _objs.Count - 1; i >= 0; i--)
            {
                Vector3 rotatePos = new Vector3(destiny.x * (Mathf.Cos(rotateTerms * (i + 1)) * Mathf.PI), destiny.y * (Mathf.Sin(rotateTerms * (i + 1)) * Mathf.PI), 0);
                _objs[i].transform.position = Vector3.Lerp(_objs[i].transform.position, rotatePos, pointer.animationSpeed);

                float _distance = Mathf.Floor(Vector3.Distance(rotatePos, _objs[i].transform.position));

                // A copy whose floored distance is 10 units or less counts as placed.
                if (_distance <= 10 && _distance >= 0 || _objs[i].transform.position.Equals(rotatePos))
                    pointsAchieved++;
            }
            if(_objs.Count == pointsAchieved)
            {
                StartCoroutine(Animation());
                Debug.LogWarning("Animación 1 terminada");
                yield break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Moves every copy, active or not, a fixed animationSpeed step per frame toward
    /// destinationPoint. The step is not scaled by deltaTime, so the speed follows the frame rate.
    /// </summary>
    IEnumerator Animation()
    {
        while (true)
        { 
            for (int i = 0; i < _animObjects.Count; i++)
            {
                _animObjects[i].transform.position = Vector3.MoveTowards(_animObjects[i].transform.position, pointer.destinationPoint.position, pointer.animationSpeed);

                float _distance = Mathf.Floor(Vector3.Distance(pointer.destinationPoint.position, _animObjects[i].transform.position));

                // Exact equality works here because MoveTowards returns the destination itself
                // once it is within one step.
                if (_animObjects[i].transform.position.Equals(pointer.destinationPoint.position))
                    _animObjects[i].SetActive(false);

                Debug.Log("DISTANCIA: " + _distance.ToString());
            }
            List<GameObject> _activeObjs = _animObjects.FindAll(x => x.activeInHierarchy == true);
            // The coroutine ends only when every copy is hidden; with animationSpeed zero it never
            // ends.
            if(_activeObjs.Count <= 0)
            {
                Debug.LogWarning("Animacion 2 terminada");
                yield break;
            }
            
            yield return null;
        }
    }

    /// <summary>
    /// Unity's float Random.Range accepts its bounds in either order, and the click methods pass
    /// the larger bound first.
    /// </summary>
    float PosRandomizer(float pos1, float pos2)
    {
        float _pos = Random.Range(pos1, pos2);
        return _pos;
    }

    IEnumerator Instanciator(float timeToInstance)
    {
        yield return new WaitForSeconds(timeToInstance);
    }

    /// <summary>
    /// Instantiates numberOfInstances inactive copies at the world origin. A copy is parented under
    /// parent only when it has a CanvasRenderer and parent is set.
    /// </summary>
    void SetObjectPool()
    {
        List<GameObject> _objReference = new List<GameObject>();
        
        for (int i = 0; i < pointer.numberOfInstances; i++)
        {
            _objReference.Add(Instantiate(pointer.instance, Vector2.zero, Quaternion.identity) as GameObject);
            _objReference[i].SetActive(false);

            if (_objReference[i].GetComponent<CanvasRenderer>() && parent != null)
                _objReference[i].transform.SetParent(parent);
            // anchoredPosition is taken from the copy's world x and y, then z is matched to the
            // destination, so the flight toward it stays in that plane.
            _objReference[i].GetComponent<Image>().rectTransform.anchoredPosition = new Vector2(_objReference[i].transform.position.x, _objReference[i].transform.position.y);
            _objReference[i].transform.position = new Vector3(_objReference[i].transform.position.x, _objReference[i].transform.position.y, pointer.destinationPoint.position.z);
        }

        // The list is copied, so a second call replaces the pool without removing earlier copies
        // from the scene.
        _animObjects = new List<GameObject>(_objReference);
    }
}
