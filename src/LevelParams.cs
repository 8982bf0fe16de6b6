/*
 * Value type holding level state; assignment copies it, so edits must be written back.
 */
using UnityEngine;

public struct LevelParams
{
    public bool enabled;
    public bool complete;
    public float time;
    public int result;
}
