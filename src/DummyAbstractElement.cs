/*
 * A track element with nothing to set up; Initialize does nothing.
 */
using UnityEngine;

public class DummyAbstractElement : AbstractTrackElement
{
    public override void Initialize()
    {
    }
}
