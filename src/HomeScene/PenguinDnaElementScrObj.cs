using UnityEngine;

/// <summary>
/// ペンギンのDNA素体を持つスクリプタブルオブジェクト
/// </summary>
public class PenguinDnaElementScrObj : ScriptableObject
{
    public HomeScene.PenguinDnaElement dnaElement;
}
