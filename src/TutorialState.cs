/*
 * The steps of the pose editor's first-visit tutorial, in the order JoystickController goes
 * through them: move the camera, zoom, the camera's way back, pick a joint, drag its joystick,
 * take the photo, and the last step that waits for the share.
 */
public enum TutorialState
{
    Move,
    Zoom,
    Transition,
    Pick,
    Jostick,
    Photo,
    Last
}
