/*
 * Base class for UI views: it caches the RectTransform and reaches named children through the
 * inherited getChildComponent and getChildObj lookups. Colour setters do nothing when the child or
 * image is missing, and colour getters fall back to black. Button clicks can be wired either with
 * a C# UnityAction or with a Lua function, which is wrapped into a UnityAction and then goes
 * through the same registration path.
 */
using System;
using LuaInterface;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

//ui组件基类
public class UIComponent : GObjComponent
{
    protected RectTransform m_rcTf;

    public RectTransform cacheRcTf {
        get {
            // Unity's overloaded null check also treats a destroyed transform as null, so a stale
            // cache is fetched again rather than returned.
            if (null == m_rcTf) {
                m_rcTf = GetComponent<RectTransform>();
            }

            return m_rcTf;
        }
    }
    public Component GetChildComponent (string ChildName, Type type)
    {
        return getChildComponent (ChildName, type);
    }

    public void SetChildImageColor (string childName, Color color)
    {
        Image img = getChildComponent<Image>(childName);
        if (img == null)
        {
            return;
        }
        img.color = color;
    }

    public void SetImageColor (Image image, Color color)
    {
        if (image == null)
        {
            return;
        }
        image.color = color;
    }

    public Color GetChildImageColor (string childName)
    {
        Image img = getChildComponent<Image> (childName);
        if (img != null) {
            return img.color;
        }

        // Black doubles as the missing-child result, so callers cannot tell it apart from an image
        // that really is black.
        return Color.black;
    }

    public void SetChildRawImageColor (string childName, Color color)
    {
        RawImage img = getChildComponent<RawImage> (childName);
        if (img == null) {
            return;
        }
        img.color = color;
    }

    public Color GetChildRawImageColor (string childName)
    {
        RawImage img = getChildComponent<RawImage> (childName);
        if (img != null) {
            return img.color;
        }

        return Color.black;
    }


    public GameObject GetChildObject (string childName)
    {
        return getChildObj (childName);
    }

    public Image GetChildImage (string childName)
    {
        return getChildComponent<Image> (childName);
    }

    public RawImage GetChildRawImage (string childName)
    {
        return getChildComponent<RawImage> (childName);
    }

    public Button GetChildButton (string childName)
    {
        return getChildComponent<Button> (childName);
    }

    public Text GetChildText (string childName)
    {
        return getChildComponent<Text> (childName);
    }

    public Slider GetChildSlider(string childName)
    {
        return getChildComponent<Slider>(childName);
    }

    public InputField GetChildInputField(string childName)
    {
        return getChildComponent<InputField>(childName);
    }

    public Dropdown GetChildDropdown (string childName)
    {
        return getChildComponent<Dropdown> (childName);
    }

    public Toggle GetChildToggle (string childName)
    {
        return getChildComponent<Toggle> (childName);
    }

    /// <summary>
    /// A null callback or a missing button returns silently. Each successful call adds another
    /// listener, so registering the same child twice makes one click run both callbacks.
    /// </summary>
    public void RegisterButtonClick (string childName, UnityAction callback)
    {
        if (callback == null)
        {
            return;
        }

        Button btn = GetChildButton (childName);
        if (null == btn)
        {
            return;
        }
        btn.onClick.AddListener (callback);
    }
    
    public void RegisterBtnClickByLua(string childName, LuaTable caller, LuaFunction func)
    {
        // Only the name and the function are checked; caller may be null and is passed through
        // unchanged.
        if (string.IsNullOrEmpty(childName) || null == func)
        {
            return;
        }

        // The closure keeps caller and func and passes caller as the single argument on every
        // click.
        UnityAction callback = delegate()
        {
             func.Call<LuaTable>(caller);
        };

        RegisterButtonClick(childName, callback);
    }
}
