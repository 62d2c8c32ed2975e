namespace ETModel
{
    /// <summary>
    /// The app's settings, read from StreamingAssets/AppConfig.txt.
    /// </summary>
    public class AppConfig
    {
        //是否开启广告
        public bool Ads;
    }
}
