// Stand-in for the Facebook sample's GraphUtil helper: picture queries and loading an image through WWW.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class GraphUtil
{
    public static string GetPictureQuery(string id, int width, int height) =>
        "/" + id + "/picture?width=" + width + "&height=" + height + "&redirect=false";

    public static string DeserializePictureURL(IDictionary<string, object> result) =>
        Get(Get(result, "picture") as IDictionary<string, object>, "data") is IDictionary<string, object> data ? Get(data, "url") as string : null;

    static object Get(IDictionary<string, object> d, string key) => d != null && d.TryGetValue(key, out var v) ? v : null;

    public static IEnumerator LoadImgEnumerator(string url, Action<Texture2D> callback)
    {
        if (string.IsNullOrEmpty(url)) { callback(null); yield break; }
        var www = new WWW(url);
        yield return www;
        callback(www.error == null ? www.texture : null);
    }
}
