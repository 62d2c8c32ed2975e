using System;

namespace Util.Unity
{
    public static class Application
    {
        /// <summary>
        /// The streaming-assets folder as a file:// URL ending in '/'.
        /// </summary>
        public static string StreamingAssetsFilePath()
        {
            return new Uri(UnityEngine.Application.streamingAssetsPath + "/").AbsoluteUri;
        }
    }
}
