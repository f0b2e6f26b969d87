// Stand-in for the SocialWorker plug-in: no native share here, every post answers NotAvailable.
using System;
using UnityEngine;

namespace SWorker
{
    public enum SocialWorkerResult { Success, NotAvailable, Error }

    public static class SocialWorker
    {
        /// <summary>
        /// The url is ignored here, while the plug-in adds it to the post.
        /// </summary>
        public static void PostTwitter(string message, string url, string imagePath, Action<SocialWorkerResult> onResult) =>
            Answer("Twitter", message, imagePath, onResult);

        public static void PostLine(string message, string imagePath, Action<SocialWorkerResult> onResult) =>
            Answer("Line", message, imagePath, onResult);

        static void Answer(string app, string message, string imagePath, Action<SocialWorkerResult> onResult)
        {
            Debug.Log("[SocialWorker] " + app + ": NotAvailable (" + message + ", image " + imagePath + ")");
            onResult?.Invoke(SocialWorkerResult.NotAvailable);
        }
    }
}
