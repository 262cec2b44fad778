/*
 * Keeps its Start coroutine waiting until PrivacyPolicy raises onClosed, subscribing in Awake and
 * unsubscribing when destroyed.
 */
using System.Collections;
using MIVEFEN.Other.Info;
using UnityEngine;

public class Test : MonoBehaviour
{
    bool brik;
    // Use this for initialization
    void Awake()
    {
        PrivacyPolicy.onClosed += OnClose;
    }
    IEnumerator Start()
    {
        while (!brik)
        {
            yield return null;
        }
    }

    private void OnDestroy()
    {
        // The event is static, so without this it would keep calling into a destroyed object.
        PrivacyPolicy.onClosed -= OnClose;
    }

    void OnClose(bool b)
    {
        brik = true;
    }
}
