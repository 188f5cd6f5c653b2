using UnityEngine;
using System;

// PLACEHOLDER so that the build passes; written for real in issue 5.
public class RateUsPopUp : MonoBehaviour
{
    public Action OnClose;
}
