/*
 * Holds four serializable tuning values, which the Unity inspector shows with their tooltips.
 */
using UnityEngine;


[System.Serializable]
public class SetUp
{
    [Tooltip("敏感度")]
    public float sensitivity = 15f;

    [Tooltip("最大水平移动速度")]
    public float maxturnSpeed = 30f;

    [Tooltip("最大垂直傾斜角移动速度")]
    public float maxTilt = 30f;

    [Tooltip("位移加成速率")]
    public float posRate = 1.5f;
}
