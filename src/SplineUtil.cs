/*
 * Static helpers that map indices into an array range and map spline positions into the range 0 to
 * len under a wrap mode. Each helper takes its length as an argument and keeps no state.
 */
using UnityEngine;


#pragma warning disable 0429


public class SplineUtil
{
    /// <summary>
    /// Clamps to the range 0 to len-1: for len 4, -3 gives 0 and 9 gives 3. A len of 0 gives -1.
    /// </summary>
    public static int ClampIndex(int idx, int len)
    {
        if (idx < 0)
        {
            idx = 0;
        }
        else if (idx > len-1)
        {
            idx = len-1;
        }
        return idx;
    }

    /// <summary>
    /// Negative indices count back from the end: for len 4, -1 gives 3. Indices at or past len-1
    /// are reduced modulo len, so 5 gives 1.
    /// </summary>
    public static int WrapIndex(int idx, int len)
    {
        if (idx < 0)
        {
            idx = len + (idx % len);
        }
        else if (idx >= len-1)
        {
            idx %= len;
        }
        return idx;
    }

    /// <summary>
    /// Loop and Repeat run identical code. Both shift pos by whole multiples of len: for len 1, 2.5
    /// gives 0.5 and -2.5 gives 0.5.
    /// </summary>
    public static float WrapPosition(BaseSpline.SplineWrapMode wrapmode, float pos, float len)
    {
        switch(wrapmode)
        {
            case BaseSpline.SplineWrapMode.Loop:
                {
                    if (pos < 0)
                    {
                        int loopAmount = ((int)(-pos/len))+1;
                        pos += loopAmount * len;
                    }
                    else if (pos >= len)
                    {
                        int loopAmount = (int)(pos/len);
                        pos -= loopAmount * len;
                    }
                }
                break;
            case BaseSpline.SplineWrapMode.PingPong:
                {
                    if (pos < 0)
                    {
                        int loopAmount = ((int)(-pos/len))+1;
                        // An odd count of whole lengths means pos lies on a reversed pass and is
                        // mirrored. For len 1, -0.3 gives 1-(0.7)=0.3 and 1.5 gives 1-0.5=0.5,
                        // while 2.5 gives 0.5 unmirrored.
                        if (loopAmount%2 == 0)
                        {
                            pos += loopAmount * len;
                        }
                        else
                        {
                            pos = len-(pos+loopAmount*len);
                        }
                    }
                    else if (pos >= len)
                    {
                        int loopAmount = (int)(pos/len);
                        if (loopAmount%2 == 0)
                        {
                            pos -= loopAmount * len;
                        }
                        else
                        {
                            pos = len-(pos-loopAmount*len);
                        }
                    }
                }
                break;
            case BaseSpline.SplineWrapMode.Repeat:
                {
                    if (pos < 0)
                    {
                        int loopAmount = ((int)(-pos/len))+1;
                        pos += loopAmount * len;
                    }
                    else if (pos >= len)
                    {
                        int loopAmount = (int)(pos/len);
                        pos -= loopAmount * len;
                    }
                }
                break;
            case BaseSpline.SplineWrapMode.Once:
                {
                    // Once only clamps, and unlike the other modes it keeps pos equal to len.
                    if (pos < 0)
                    {
                        pos = 0;
                    }
                    else if (pos > len)
                    {
                        pos = len;
                    }
                }
                break;
        }
        return pos;
    }
}
