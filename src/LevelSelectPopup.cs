using UnityEngine;
using System;

// PLACEHOLDER so that the build passes; written for real in issue 5.
public class LevelSelectPopup : MonoBehaviour
{
    public static void Show() { throw new NotImplementedException(); }
}
