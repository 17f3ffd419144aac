/*
 * Plays rewarded video ads through an SDK component found in the scene and passes its events on to
 * game code on the main thread. Init points each SDK callback at code that appends an ActionType
 * value to actionQueue. Update takes at most one value per frame, calls the matching public
 * delegate with the reward type from the last PlayAdMovie call, and then removes the value. If SDK
 * initialization throws, isFailedInit makes IsReadyAdMovie return false. Init must run before the
 * other members, because they use the component it stores.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 動画広告(報酬有)を表示させて、報酬付与を行うマネージャー
/// </summary>
public class AdManager : SingletonMonoBehaviour<AdManager> {
    private AdfurikunMovieRewardUtility adfuri;
    
    /// <summary>
    /// Update calls each delegate on the main thread with curRewardType, and skips any delegate
    /// that is null.
    /// </summary>
    public Action<RewardType> cbPrepared;
    public Action<RewardType> cbStarted;
    public Action<RewardType> cbFinished;
    public Action<RewardType> cbFailed;
    public Action<RewardType> cbUserClose;

    private enum ActionType {
        Prepared,
        Started,
        Finished,
        Failed,
        UserClose
    }
    
    //報酬の種類
    public enum RewardType {
        None = -1,
        AdPresent,
        LoginBonus
    }
    /// <summary>
    /// PlayAdMovie sets this, and every later event passes it on, Prepared included, until the next
    /// PlayAdMovie call; before the first call it is AdPresent, the enum's zero value.
    /// </summary>
    private RewardType curRewardType;
    //アフリ君の初期化に失敗したら、true
    private bool isFailedInit;
    
    
    //メインスレッド以外で動かそうとするとエラーになってしまうので、
    //コールバックはキューにして、メインスレッドで実行させる
    // The SDK's threads add and Update removes, so each access to the list holds its lock.
    private List<int> actionQueue = new List<int>();

    public bool IsReadyAdMovie {
        get {
            if (isFailedInit) {
                return false;
            }
            return adfuri.isPreparedMovieReward();
        }
    }

    public void Init() {
        Debug.Log("アドフリくん初期化");
        var obj = GameObject.Find("AdfurikunMovieRewardUtility");
        adfuri = obj.GetComponent<AdfurikunMovieRewardUtility>();
        // The callbacks ignore their arguments and only record which event happened, so all
        // game-side work is left to Update.
        adfuri.onPrepareSuccess = _ => {
            lock (actionQueue) actionQueue.Add((int)ActionType.Prepared);
        };
 
        adfuri.onStartPlaying = (_,__) => {
            lock (actionQueue) actionQueue.Add((int)ActionType.Started);
        };
        
        adfuri.onFinishPlaying = (_, __) => {
            lock (actionQueue) actionQueue.Add((int)ActionType.Finished);
        };

        adfuri.onFailedPlaying = (_,__) => {
            lock (actionQueue) actionQueue.Add((int)ActionType.Failed);
        };

        adfuri.onCloseAd = (_, __) => {
            lock (actionQueue) actionQueue.Add((int)ActionType.UserClose);
        };

        try {
            adfuri.initializeMovieReward();
        }
        catch {
            //なんか、アフリ君の初期化に失敗する現象
            //Notificationの許可でいろいろ済ませたら大丈夫になるんだけど。
            Debug.LogWarning("アドフリくん初期化失敗");
            isFailedInit = true;
            // Resources are released right after the failure, and isFailedInit stops
            // IsReadyAdMovie from querying the component again.
            DisposeResource();
        }
        
        

    }

    void Update() {
        if (actionQueue.Count == 0) {
            return;
        }

        int actionType;
        // The head entry is read but stays in the list while its callback runs outside the lock,
        // and is removed afterwards; only one event is handled per frame, so three events queued
        // together reach their delegates over three frames.
        lock (actionQueue) actionType = actionQueue[0];
        switch ((ActionType)actionType) {
            case ActionType.Prepared:
                if (cbPrepared != null) {
                    cbPrepared(curRewardType);
                }
                break;
            case ActionType.Started:
                if (cbStarted != null) {
                    cbStarted(curRewardType);
                }
                break;
            case ActionType.Finished:
                if (cbFinished != null) {
                    cbFinished(curRewardType);
                }
                break;
            case ActionType.Failed:
                if (cbFailed != null) {
                    cbFailed(curRewardType);
                }
                break;
            case ActionType.UserClose:
                if (cbUserClose != null) {
                    cbUserClose(curRewardType);
                }
                break;
            default:
                break;
        }
        
        lock (actionQueue) actionQueue.RemoveAt(0);
        
    }

    public void PlayAdMovie(RewardType rewardType) {
        curRewardType = rewardType;
        adfuri.playMovieReward();
    }
    
    /// <summary>
    /// 不要になったら、破棄する
    /// アプリ終了時に呼ぶとか
    /// </summary>
    public void DisposeResource() {
        adfuri.disposeResource();
    }
}
