using UnityEngine;
using System;

// PLACEHOLDER so that the build passes; written for real in issue 4.
public class Loading : MonoBehaviour
{
    public static Loading current;

    public string nextScene;
    public float delay;
    public bool showLoadingAlways = true;

    public static void Create(string scene, float delay) { throw new NotImplementedException(); }
}
