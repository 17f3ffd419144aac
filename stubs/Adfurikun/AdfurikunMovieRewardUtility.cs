// Stand-in for the Adfurikun movie-reward ad service: no ad is shown. After
// initializeMovieReward it reports prepared; playMovieReward reports started, finished and
// closed in later frames, then prepares the next ad.
using System;
using UnityEngine;

public class AdfurikunMovieRewardUtility : MonoBehaviour
{
    const string AppId = "stand-in";
    const int MovieFrames = 30;
    public Action<string> onPrepareSuccess;
    public Action<string, string> onStartPlaying;
    public Action<string, string> onFinishPlaying;
    public Action<string, string> onFailedPlaying;
    public Action<string, string> onCloseAd;

    bool initialized, prepared, preparing;
    int playFrame = -1;

    public void initializeMovieReward() { initialized = true; preparing = true; }
    public bool isPreparedMovieReward() => prepared;

    public void playMovieReward()
    {
        if (!prepared) { onFailedPlaying?.Invoke(AppId, "none"); return; }
        prepared = false;
        playFrame = 0;
    }

    public void disposeResource() { initialized = prepared = preparing = false; playFrame = -1; }

    void Update()
    {
        if (!initialized) return;
        if (preparing) { preparing = false; prepared = true; onPrepareSuccess?.Invoke(AppId); return; }
        if (playFrame < 0) return;
        if (playFrame == 0) onStartPlaying?.Invoke(AppId, "stand-in");
        if (playFrame == MovieFrames) onFinishPlaying?.Invoke(AppId, "stand-in");
        if (playFrame == MovieFrames + 1) { onCloseAd?.Invoke(AppId, "stand-in"); playFrame = -1; preparing = true; return; }
        playFrame++;
    }
}
