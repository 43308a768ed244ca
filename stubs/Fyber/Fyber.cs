// Stand-in for the Fyber ads plug-in: every request finds an ad, and a rewarded video reports,
// through FyberCallback, that it was watched to the end.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FyberPlugin
{
    public enum AdFormat { REWARDED_VIDEO, VIDEO, INTERSTITIAL }

    public enum AdStatus { OK }

    /// <summary>How a shown ad ended: Message is "CLOSE_FINISHED" for an ad watched to the end.</summary>
    public class AdResult
    {
        public AdResult(AdFormat format, AdStatus status, string message)
        {
            AdFormat = format;
            Status = status;
            Message = message;
        }

        public AdFormat AdFormat { get; private set; }

        public AdStatus Status { get; private set; }

        public string Message { get; private set; }
    }

    public class RequestError
    {
        public string Description { get; set; }

        public override string ToString() { return Description; }
    }

    public class VirtualCurrencyErrorResponse { }

    /// <summary>The plug-in's events, raised a frame after the call that causes them.</summary>
    public static class FyberCallback
    {
        public static event Action<Ad> AdAvailable;
        public static event Action<AdResult> AdFinished;
#pragma warning disable 0067 // never raised here: an ad is always found and shown
        public static event Action<AdFormat> AdNotAvailable;
        public static event Action<string> NativeError;
        public static event Action<RequestError> RequestFail;
        public static event Action<VirtualCurrencyErrorResponse> VirtualCurrencyError;
#pragma warning restore 0067

        internal static void RaiseAvailable(Ad ad) { if (AdAvailable != null) AdAvailable(ad); }

        internal static void RaiseFinished(AdResult result) { if (AdFinished != null) AdFinished(result); }
    }

    /// <summary>An ad that a request found; Start shows it.</summary>
    public class Ad
    {
        internal Ad(AdFormat format) { AdFormat = format; }

        public AdFormat AdFormat { get; private set; }

        public void Start()
        {
            Debug.Log("[Fyber stand-in] " + AdFormat + " watched to the end");
            FyberRunner.Post(() => FyberCallback.RaiseFinished(new AdResult(AdFormat, AdStatus.OK, "CLOSE_FINISHED")));
        }
    }

    /// <summary>Asks for an ad of one format: AdAvailable follows with it.</summary>
    public class Requester
    {
        readonly AdFormat format;

        internal Requester(AdFormat format) { this.format = format; }

        public void Request()
        {
            Debug.Log("[Fyber stand-in] " + format + " requested");
            FyberRunner.Post(() => FyberCallback.RaiseAvailable(new Ad(format)));
        }
    }

    public static class RewardedVideoRequester
    {
        public static Requester Create() { return new Requester(AdFormat.REWARDED_VIDEO); }
    }

    /// <summary>The hidden object that delivers the answers on the next frame.</summary>
    class FyberRunner : MonoBehaviour
    {
        static FyberRunner runner;
        static readonly List<Action> pending = new List<Action>();

        internal static void Post(Action action)
        {
            if (runner == null)
            {
                pending.Clear();
                GameObject go = new GameObject("Fyber");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<FyberRunner>();
            }
            pending.Add(action);
        }

        void Update()
        {
            Action[] due = pending.ToArray();
            pending.Clear();
            foreach (Action action in due) action();
        }
    }
}
