/*
 * Extends Unity's EventTrigger so code can attach callbacks to the pointer and drag events of a UI
 * object. Each overridden handler first invokes the parameterless Action for its event, then the
 * variant that receives this GameObject and the PointerEventData; either may be left unset. Get
 * finds or adds the component on an object and enables it; Remove disables it while keeping the
 * assigned callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class MyEvent : EventTrigger
{
    /// <summary>
    /// Obj variants receive the source object and event data, letting one handler serve several
    /// objects.
    /// </summary>
    public Action<GameObject, PointerEventData> MyClickObj;

    public Action<GameObject, PointerEventData> MyDownObj;

    public Action<GameObject, PointerEventData> MyUpObj;

    public Action<GameObject, PointerEventData> MyDragStartObj;

    public Action<GameObject, PointerEventData> MyDragObj;

    public Action<GameObject, PointerEventData> MyDragEndObj;

    public Action<GameObject, PointerEventData> MyEnterObj;

    public Action<GameObject, PointerEventData> MyExitObj;

    /// <summary>
    /// Parameterless variants; the direction buttons in BlueCatUIMgr set MyDown and MyUp.
    /// </summary>
    public Action MyClick;

    public Action MyDown;

    public Action MyUp;

    public Action MyDragStart;

    public Action MyDrag;

    public Action MyDragEnd;

    public Action MyEnter;

    public Action MyExit;

    /// <summary>
    /// Returns the existing component or adds one, so repeated calls on the same object share
    /// callbacks; a null argument logs an error and returns null.
    /// </summary>
    public static MyEvent Get<T>(T obj) where T : Component
    {
        if (obj == null)
        {
            Debug.LogError("没有找到: " + obj);
            return null;
        }
        MyEvent m = obj.GetComponent<MyEvent>();
        if (m == null)
        {
            m = obj.gameObject.AddComponent<MyEvent>();
        }
        // Enabling here undoes an earlier Remove on the same component.
        m.enabled = true;
        return m;
    }

    /// <summary>
    /// Does nothing if the object has no MyEvent; a later Get re-enables the same instance with its
    /// callbacks intact.
    /// </summary>
    public static void Remove(Transform obj)
    {
        MyEvent m = obj.GetComponent<MyEvent>();
        if (m == null) return;
        m.enabled = false;
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        // The null checks let any callback stay unset; the parameterless one runs first.
        if (MyClick != null)
        {
            MyClick();
        }
        if (MyClickObj != null)
        {
            MyClickObj(gameObject, eventData);
        }
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        if (MyDown != null)
        {
            MyDown();
        }
        if (MyDownObj != null)
        {
            MyDownObj(gameObject, eventData);
        }
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        if (MyUp != null)
        {
            MyUp();
        }
        if (MyUpObj != null)
        {
            MyUpObj(gameObject, eventData);
        }
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        if (MyDragStart != null)
        {
            MyDragStart();
        }
        if (MyDragStartObj != null)
        {
            MyDragStartObj(gameObject, eventData);
        }
    }

    public override void OnDrag(PointerEventData eventData)
    {
        if (MyDrag != null)
        {
            MyDrag();
        }
        if (MyDragObj != null)
        {
            MyDragObj(gameObject, eventData);
        }
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        if (MyDragEnd != null)
        {
            MyDragEnd();
        }
        if (MyDragEndObj != null)
        {
            MyDragEndObj(gameObject, eventData);
        }
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        if (MyEnter != null)
        {
            MyEnter();
        }
        if (MyEnterObj != null)
        {
            MyEnterObj(gameObject, eventData);
        }
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        if (MyExit != null)
        {
            MyExit();
        }
        if (MyExitObj != null)
        {
            MyExitObj(gameObject, eventData);
        }
    }
}
