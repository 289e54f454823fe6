// Stand-in for the video ad network behind PluginInterface.UnityAdsInstance: a video is always
// available, and showing one raises shown, watched (with its id) and dismissed at once.
using System;

public class VideoAdService : PluginInterface.AVUnityAdsInterface
{
    public Action OnVideoShown { get; set; }
    public Action OnVideoDismissed { get; set; }
    public Action<string> OnVideoWatched { get; set; }

    public bool VideoAvailable(string videoId, string placement) => true;

    public void ShowVideo(string videoId, string placement)
    {
        Console.WriteLine("[video ad] " + videoId + " (" + placement + ") watched");
        OnVideoShown?.Invoke();
        OnVideoWatched?.Invoke(videoId);
        OnVideoDismissed?.Invoke();
    }
}
