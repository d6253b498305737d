/*
 * Static helpers shared across scripts: a cached main camera, cached coroutine wait objects, and a
 * check for pointer input blocked by UI.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public static class RenriMexUtils
{
    private static Camera _camera = null;
    /// <summary>
    /// Keys are exact float values, so 0.5f and 0.5001f get separate entries; entries are never
    /// removed.
    /// </summary>
    private static Dictionary<float, WaitForSeconds> _waitDictionary = new Dictionary<float, WaitForSeconds>();
    private static Dictionary<float, WaitForSecondsRealtime> _waitRealtimeDictionary = new Dictionary<float, WaitForSecondsRealtime>();

    public static Camera getCamera()
    {
        // Unity's null check is also true for a destroyed camera, so the lookup repeats after the
        // main camera is destroyed.
        if (_camera == null) _camera = Camera.main;
        return _camera;
    }

    public static WaitForSeconds Wait(float seconds)
    {
        WaitForSeconds wait;

        // Cache each value into _waitDictionary once.
        if (!_waitDictionary.TryGetValue(seconds, out wait))
            _waitDictionary.Add(seconds, wait = new WaitForSeconds(seconds));
        return wait;
    }

    public static WaitForSecondsRealtime WaitRealtime(float seconds)
    {
        WaitForSecondsRealtime wait;

        // Cache each value into _waitRealtimeDictionary once.
        if (!_waitRealtimeDictionary.TryGetValue(seconds, out wait))
            _waitRealtimeDictionary.Add(seconds, wait = new WaitForSecondsRealtime(seconds));
        return wait;
    }

    public static bool IsPointerOverUIElement()
    {
        // True only when the pointer is over UI and the selected object is tagged BlockingUI.
        if (EventSystem.current.IsPointerOverGameObject() && EventSystem.current.currentSelectedGameObject != null && EventSystem.current.currentSelectedGameObject.CompareTag("BlockingUI"))
            return true;
        return false;
    }
}
