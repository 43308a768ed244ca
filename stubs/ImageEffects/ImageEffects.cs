// Stand-in for the camera image effects the game switches on and off (blur, mobile bloom, colour
// grading, sun shafts): plain components; nothing is drawn headless.
using UnityEngine;

public class BlurEffect : MonoBehaviour { }

public class MobileBloom : MonoBehaviour { }

public class Color3Grading : MonoBehaviour { }

public class SunShafts : MonoBehaviour { }
