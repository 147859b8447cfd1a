// Stand-in for NGUI's UICamera: the event source of the UI. There is no screen to raycast, so the
// host names the object it touches: Click(go) sends "OnPress" true and false and then "OnClick" to
// it by GameObject.SendMessage, with currentTouch set, as NGUI delivers a tap.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    // One touch (or the mouse) and the objects it is on.
    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 delta;
        public Vector2 totalDelta;
        public GameObject current;
        public GameObject pressed;
    }

    public delegate int GetTouchCountCallback();

    public static List<UICamera> list = new List<UICamera>();
    public static MouseOrTouch currentTouch;
    public static GetTouchCountCallback GetInputTouchCount;

    static GameObject mSelected;

    Camera mCam;

    public Camera cachedCamera
    {
        get
        {
            if (mCam == null)
            {
                mCam = GetComponent<Camera>();
            }
            return mCam;
        }
    }

    // The camera of the first UI camera, else the main one.
    public static Camera currentCamera
    {
        get
        {
            foreach (UICamera uc in list)
            {
                if (uc != null && uc.cachedCamera != null)
                {
                    return uc.cachedCamera;
                }
            }
            return Camera.main;
        }
    }

    // The object that has the focus; changing it sends "OnSelect" false to the old one and true
    // to the new one.
    public static GameObject selectedObject
    {
        get { return mSelected; }
        set
        {
            if (mSelected == value)
            {
                return;
            }
            GameObject old = mSelected;
            mSelected = value;
            if (old != null)
            {
                Notify(old, "OnSelect", false);
            }
            if (value != null)
            {
                Notify(value, "OnSelect", true);
            }
        }
    }

    void OnEnable()
    {
        if (!list.Contains(this))
        {
            list.Add(this);
        }
    }

    void OnDisable()
    {
        list.Remove(this);
    }

    // Sends a UI event to an active object, as NGUI does; an object with no script that takes the
    // event is left alone.
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go == null || !go.activeInHierarchy)
        {
            return;
        }
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
        {
            for (System.Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                if (t.GetMethod(funcName, flags | BindingFlags.DeclaredOnly) != null)
                {
                    go.SendMessage(funcName, obj);
                    return;
                }
            }
        }
    }

    // For the host: a tap on go. NGUI's raycast finds only objects that are active and whose
    // collider is on, so nothing happens (false) when go is inactive or its collider is off.
    // The press selects go, then go gets "OnPress" true, "OnPress" false and "OnClick".
    public static bool Click(GameObject go)
    {
        if (go == null || !go.activeInHierarchy || !NGUIColliders.Enabled(go))
        {
            return false;
        }
        MouseOrTouch touch = new MouseOrTouch();
        touch.current = go;
        touch.pressed = go;
        MouseOrTouch previous = currentTouch;
        currentTouch = touch;
        try
        {
            Notify(go, "OnPress", true);
            selectedObject = go;
            Notify(go, "OnPress", false);
            Notify(go, "OnClick", null);
        }
        finally
        {
            currentTouch = previous;
        }
        return true;
    }
}
