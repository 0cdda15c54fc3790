/*
 * Holds a run animation speed set in the inspector, defaulting to 1.
 */
using UnityEngine;

public class CharacterBaseInfo : MonoBehaviour
{
    public float RunAnimSpeed { get { return runAnimSpeed; } }
    [SerializeField]
    private float runAnimSpeed = 1;

    void Awake()
    {
        useGUILayout = false;
    }
}
