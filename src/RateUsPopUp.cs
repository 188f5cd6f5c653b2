using UnityEngine;
using System;

// PLACEHOLDER so that the build passes; written for real in issue 5. Prefab "RateUsPopUp"; the
// buttons call OnClickRate and OnClickClose.
public class RateUsPopUp : MonoBehaviour
{
    public Action OnClose;

    public void OnClickRate() { throw new NotImplementedException(); }
    public void OnClickClose() { throw new NotImplementedException(); }
}
