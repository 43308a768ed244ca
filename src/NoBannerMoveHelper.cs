/*
 * Holds one inspector-set float, quantity, for other components to read.
 */
using UnityEngine;

public class NoBannerMoveHelper : MonoBehaviour {

    public float quantity;

}
