using UnityEngine;

/// <summary>
/// 最初のペンギンのデータを持つスクリプタブルオブジェクト
/// </summary>
public class PenguinDataScrObj : ScriptableObject
{
    public HomeScene.PenguinData data;
}
