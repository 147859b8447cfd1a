// Stand-in for NGUI's UICamera: the event source of the UI. There is no screen to raycast, so the
// host names the object it touches: Click(go) sends "OnPress" true and false and then "OnClick" to
// it by GameObject.SendMessage, with currentTouch set, as NGUI delivers a tap; Press, Move and
// Release deliver a drag the same way (the drag messages, and "OnDrop" where it is let go).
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
        // The object that gets the drag messages: the pressed one, unless a script hands the
        // drag to another (a drag-drop item to its copy).
        public GameObject dragged;
    }

    public delegate int GetTouchCountCallback();

    public static List<UICamera> list = new List<UICamera>();
    public static MouseOrTouch currentTouch;
    public static GetTouchCountCallback GetInputTouchCount;

    static GameObject mSelected;

    // The host's touch that is held down (Press to Release), and whether it has begun to drag.
    static MouseOrTouch mHeld;
    static bool mDragStarted;

    // Whether the held touch is over a UI object now (a touch on the UI is no world touch).
    public static bool isOverUI
    {
        get { return mHeld != null && mHeld.current != null; }
    }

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
        Deliver(touch, () =>
        {
            Notify(go, "OnPress", true);
            selectedObject = go;
            Notify(go, "OnPress", false);
            Notify(go, "OnClick", null);
        });
        return true;
    }

    // For the host: a touch held down on go at the screen point pos. As for a tap, the press
    // selects go and sends it "OnPress" true; false (nothing sent) when go cannot take a touch.
    public static bool Press(GameObject go, Vector2 pos)
    {
        if (go == null || !go.activeInHierarchy || !NGUIColliders.Enabled(go))
        {
            return false;
        }
        mHeld = new MouseOrTouch();
        mHeld.pos = pos;
        mHeld.current = go;
        mHeld.pressed = go;
        mHeld.dragged = go;
        mDragStarted = false;
        Deliver(mHeld, () =>
        {
            Notify(go, "OnPress", true);
            selectedObject = go;
        });
        return true;
    }

    // Moves the held touch to pos, over the object over (null over none). The first move starts
    // the drag of the pressed object ("OnDragStart"); each move sends it "OnDrag" with the move.
    public static void Move(Vector2 pos, GameObject over)
    {
        if (mHeld == null)
        {
            return;
        }
        mHeld.delta = pos - mHeld.pos;
        mHeld.totalDelta += mHeld.delta;
        mHeld.pos = pos;
        mHeld.current = over;
        Deliver(mHeld, () =>
        {
            if (!mDragStarted)
            {
                mDragStarted = true;
                Notify(mHeld.dragged, "OnDragStart", null);
            }
            Notify(mHeld.dragged, "OnDrag", mHeld.delta);
        });
    }

    // Lets the held touch go: a drag ends ("OnDragEnd" to the dragged object), the pressed object
    // gets "OnPress" false, and the object under the touch gets "OnDrop" with the dragged one.
    public static void Release()
    {
        if (mHeld == null)
        {
            return;
        }
        GameObject pressed = mHeld.pressed;
        GameObject over = mHeld.current;
        bool dragged = mDragStarted;
        Deliver(mHeld, () =>
        {
            if (dragged)
            {
                Notify(mHeld.dragged, "OnDragEnd", null);
            }
            Notify(pressed, "OnPress", false);
            if (dragged && over != null)
            {
                Notify(over, "OnDrop", mHeld.dragged);
            }
        });
        mHeld = null;
        mDragStarted = false;
    }

    // Sends events with touch as currentTouch.
    static void Deliver(MouseOrTouch touch, System.Action send)
    {
        MouseOrTouch previous = currentTouch;
        currentTouch = touch;
        try
        {
            send();
        }
        finally
        {
            currentTouch = previous;
        }
    }
}
