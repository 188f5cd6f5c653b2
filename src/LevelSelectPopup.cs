using UnityEngine;
using System;

// PLACEHOLDER so that the build passes; written for real in issue 5. Prefab "LevelSelectPopup";
// the level buttons call OnClickLevel(1..4), the close button OnClickClose.
public class LevelSelectPopup : MonoBehaviour
{
    public static void Show() { throw new NotImplementedException(); }
    public void OnClickLevel(int level) { throw new NotImplementedException(); }
    public void OnClickClose() { throw new NotImplementedException(); }
}
