// Stand-in for the Android helper: hands out the native store object, whose static
// "platformCode" (32 = Google Play, else Amazon) a test sets with SetStatic.
using UnityEngine;

public class AndroidHelper
{
    public static AndroidJavaObject getIapManagerAndroidObject()
    {
        return new AndroidJavaClass("IapManager");
    }
}
