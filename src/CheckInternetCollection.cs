/*
 * Gates the start prompt on a network check when remote config requires internet. Start hides the
 * prompt and launches a request coroutine that passes its result to OnConnected. On success
 * OnConnected shows the prompt and initialises ads; on failure it shows an error. Resuming the app
 * retries until one check succeeds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CheckInternetCollection : MonoBehaviour {
    public UnityEngine.UI.Text internetWarning;

    public GameObject tapToStart;

    bool internetConnect = false;

    IEnumerator CheckInternetConnection(Action<bool> action)
    {
        WWW www = new WWW("http://baidu.com");
        yield return www;
        // Any request error counts as no connection, and the callback gets the outcome only after
        // the request completes.
        if (www.error != null)
        {
            action(false);
        }
        else
        {
            action(true);
        }
        www.Dispose();
    }

    void Start()
    {
        if (RemoteConfigController.GetInstance()._InternetRequire)
        {
            tapToStart.SetActive(false);
            internetWarning.gameObject.SetActive(true);
            internetWarning.text = "Connecting...";
            StartCoroutine(CheckInternetConnection(OnConnected));
        }
        else
        {
            tapToStart.SetActive(true);
            internetWarning.gameObject.SetActive(false);
        }
    }

    void OnApplicationPause(bool pause)
    {
        // pause is false on resume, and internetConnect stops further checks once one has
        // succeeded.
        if (!pause && (!internetConnect) && RemoteConfigController.GetInstance()._InternetRequire)
        {
            StartCoroutine(CheckInternetConnection(OnConnected));
        }
    }

    void OnConnected(bool result)
    {
        // A check started on resume while the first was pending must not init ads twice.
        if (internetConnect)
        {
            return;
        }

        if (result)
        {
            internetConnect = true;
            tapToStart.SetActive(true);
            internetWarning.gameObject.SetActive(false);
            MyAdvertisement.instance.InitAds();
        }
        else
        {
            internetWarning.text = "Error. Please check your internet connection!";
        }
    }
}
