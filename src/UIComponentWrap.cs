/*
 * Exposes UIComponent to Lua through ToLua so scripts can look up child UI elements by string,
 * read and set image colours and hook button clicks. Register must run against a LuaState before
 * any of these functions can be reached from Lua. It builds a class table that inherits from
 * GObjComponent's table. Every wrapper follows the same path: check the exact argument count (with
 * the component itself at stack index 1), convert the rest, call the matching UIComponent member,
 * push any result, and return how many values were pushed. A C# exception becomes a Lua error
 * through toluaL_exception instead of escaping into native code.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIComponentWrap
{
	/// <summary>
	/// BeginClass and EndClass bracket every registration, so any new binding has to be added
	/// between them. Passing GObjComponent as the base lets Lua reach inherited members through
	/// this class's table.
	/// </summary>
	public static void Register(LuaInterface.LuaState L)
	{
		L.BeginClass(typeof(UIComponent), typeof(GObjComponent), null);
		L.RegFunction("GetChildComponent", new LuaInterface.LuaCSFunction(GetChildComponent));
		L.RegFunction("SetChildImageColor", new LuaInterface.LuaCSFunction(SetChildImageColor));
		L.RegFunction("SetImageColor", new LuaInterface.LuaCSFunction(SetImageColor));
		L.RegFunction("GetChildImageColor", new LuaInterface.LuaCSFunction(GetChildImageColor));
		L.RegFunction("SetChildRawImageColor", new LuaInterface.LuaCSFunction(SetChildRawImageColor));
		L.RegFunction("GetChildRawImageColor", new LuaInterface.LuaCSFunction(GetChildRawImageColor));
		L.RegFunction("GetChildObject", new LuaInterface.LuaCSFunction(GetChildObject));
		L.RegFunction("GetChildImage", new LuaInterface.LuaCSFunction(GetChildImage));
		L.RegFunction("GetChildRawImage", new LuaInterface.LuaCSFunction(GetChildRawImage));
		L.RegFunction("GetChildButton", new LuaInterface.LuaCSFunction(GetChildButton));
		L.RegFunction("GetChildText", new LuaInterface.LuaCSFunction(GetChildText));
		L.RegFunction("GetChildSlider", new LuaInterface.LuaCSFunction(GetChildSlider));
		L.RegFunction("GetChildInputField", new LuaInterface.LuaCSFunction(GetChildInputField));
		L.RegFunction("GetChildDropdown", new LuaInterface.LuaCSFunction(GetChildDropdown));
		L.RegFunction("GetChildToggle", new LuaInterface.LuaCSFunction(GetChildToggle));
		L.RegFunction("RegisterButtonClick", new LuaInterface.LuaCSFunction(RegisterButtonClick));
		L.RegFunction("RegisterBtnClickByLua", new LuaInterface.LuaCSFunction(RegisterBtnClickByLua));
		// Binding __eq lets Lua's == operator run op_Equality below.
		L.RegFunction("__eq", new LuaInterface.LuaCSFunction(op_Equality));
		L.RegFunction("__tostring", new LuaInterface.LuaCSFunction(LuaInterface.ToLua.op_ToString));
		// The setter is null, so cacheRcTf is read-only from Lua; assigning to it is not routed to
		// any C# code.
		L.RegVar("cacheRcTf", new LuaInterface.LuaCSFunction(get_cacheRcTf), null);

		L.EndClass();
	}

	/// <summary>
	/// This attribute marks the method as a native callback so it can still be called after
	/// ahead-of-time compilation; every wrapper in this class carries it.
	/// </summary>
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int GetChildComponent(IntPtr L)
	{
		try
		{
			// The count includes the component itself, so comp:GetChildComponent("icon",
			// typeof_Image) from Lua arrives as three values. Any other count raises a Lua error
			// rather than ignoring extras.
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			UIComponent _this = (UIComponent)LuaInterface.ToLua.CheckObject<UIComponent>(L, 1);
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			// The third argument must be a Lua-side type object, converted here to a System.Type,
			// so one binding can return any component type found on the named child.
			System.Type	arg1 = LuaInterface.ToLua.CheckMonoType(L, 3);
			Component o = _this.GetChildComponent(arg0, arg1);
			// Push resolves the runtime type of the component, so Lua gets the concrete subclass's
			// methods and not just Component's.
			LuaInterface.ToLua.Push(L, o);
			// The return value tells Lua how many results are on the stack; the setters below
			// return 0.
			return 1;
		}
		catch (Exception e)
		{
			// Every wrapper ends this way, so a failed argument check or a throw inside
			// UIComponent reaches the Lua caller as an ordinary error.
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int SetChildImageColor(IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			UIComponent _this = (UIComponent)LuaInterface.ToLua.CheckObject<UIComponent>(L, 1);
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			// The colour is read with ToColor and not with a Check call, unlike the string before
			// it.
			Color arg1 = LuaInterface.ToLua.ToColor(L, 3);
			_this.SetChildImageColor(arg0, arg1);
			return 0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int SetImageColor(IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			UIComponent _this = (UIComponent)LuaInterface.ToLua.CheckObject<UIComponent>(L, 1);
			// Unlike the name-based setters, this one takes the Image object itself, which Lua can
			// first get from GetChildImage.
			Image arg0 = (Image)LuaInterface.ToLua.CheckObject<Image>(L, 2);
			Color arg1 = LuaInterface.ToLua.ToColor(L, 3);
			_this.SetImageColor(arg0, arg1);
			return 0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int GetChildImageColor(IntPtr L)
	{
		try
		{
			// Only the component and the child name are expected, so
			// comp:GetChildImageColor("icon") is the full call and one Color is pushed back.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			UIComponent _this = (UIComponent)LuaInterface.ToLua.CheckObject<UIComponent>(L, 1);
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			Color o = _this.GetChildImageColor(arg0);
			LuaInterface.ToLua.Push(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int SetChildRawImageColor(IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			UIComponent _this = (UIComponent)LuaInterface.ToLua.CheckObject<UIComponent>(L, 1);
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			// Matches SetChildImageColor but is routed to the RawImage variant on the C# side.
			Color arg1 = LuaInterface.ToLua.ToColor(L, 3);
			_this.SetChildRawImageColor(arg0, arg1);
			return 0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int GetChildRawImageColor(IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			UIComponent _this = (UIComponent)LuaInterface.ToLua.CheckObject<UIComponent>(L, 1);
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			Color o = _this.GetChildRawImageColor(arg0);
			LuaInterface.ToLua.Push(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int GetChildObject(IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			UIComponent _this = (UIComponent)LuaInterface.ToLua.CheckObject<UIComponent>(L, 1);
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			GameObject o = _this.GetChildObject(arg0);
			// GameObject is a sealed type, so PushSealed can use its metatable directly without
			// looking up the runtime type.
			LuaInterface.ToLua.PushSealed(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int GetChildImage(IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			UIComponent _this = (UIComponent)LuaInterface.ToLua.CheckObject<UIComponent>(L, 1);
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			// Each getter from here to GetChildToggle differs only in the UI type it asks
			// UIComponent for. What comes back when the child or component is missing is decided
			// inside UIComponent.
			Image o = _this.GetChildImage(arg0);
			LuaInterface.ToLua.Push(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int GetChildRawImage(IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			UIComponent _this = (UIComponent)LuaInterface.ToLua.CheckObject<UIComponent>(L, 1);
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			RawImage o = _this.GetChildRawImage(arg0);
			LuaInterface.ToLua.Push(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int GetChildButton(IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			UIComponent _this = (UIComponent)LuaInterface.ToLua.CheckObject<UIComponent>(L, 1);
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			Button o = _this.GetChildButton(arg0);
			LuaInterface.ToLua.Push(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int GetChildText(IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			UIComponent _this = (UIComponent)LuaInterface.ToLua.CheckObject<UIComponent>(L, 1);
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			Text o = _this.GetChildText(arg0);
			LuaInterface.ToLua.Push(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int GetChildSlider(IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			UIComponent _this = (UIComponent)LuaInterface.ToLua.CheckObject<UIComponent>(L, 1);
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			Slider o = _this.GetChildSlider(arg0);
			LuaInterface.ToLua.Push(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int GetChildInputField(IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			UIComponent _this = (UIComponent)LuaInterface.ToLua.CheckObject<UIComponent>(L, 1);
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			InputField o = _this.GetChildInputField(arg0);
			LuaInterface.ToLua.Push(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int GetChildDropdown(IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			UIComponent _this = (UIComponent)LuaInterface.ToLua.CheckObject<UIComponent>(L, 1);
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			Dropdown o = _this.GetChildDropdown(arg0);
			LuaInterface.ToLua.Push(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int GetChildToggle(IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			UIComponent _this = (UIComponent)LuaInterface.ToLua.CheckObject<UIComponent>(L, 1);
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			Toggle o = _this.GetChildToggle(arg0);
			LuaInterface.ToLua.Push(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int RegisterButtonClick(IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			UIComponent _this = (UIComponent)LuaInterface.ToLua.CheckObject<UIComponent>(L, 1);
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			// The Lua function at index 3 is wrapped as a UnityAction delegate before being handed
			// to RegisterButtonClick.
			UnityEngine.Events.UnityAction arg1 = (UnityEngine.Events.UnityAction)LuaInterface.ToLua.CheckDelegate<UnityEngine.Events.UnityAction>(L, 3);
			_this.RegisterButtonClick(arg0, arg1);
			return 0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int RegisterBtnClickByLua(IntPtr L)
	{
		try
		{
			// Takes four values: the component, the button name, a Lua table and a Lua function.
			// Both Lua values are passed on as references without being called here.
			LuaInterface.ToLua.CheckArgsCount(L, 4);
			UIComponent _this = (UIComponent)LuaInterface.ToLua.CheckObject<UIComponent>(L, 1);
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			LuaInterface.LuaTable arg1 = LuaInterface.ToLua.CheckLuaTable(L, 3);
			LuaInterface.LuaFunction arg2 = LuaInterface.ToLua.CheckLuaFunction(L, 4);
			_this.RegisterBtnClickByLua(arg0, arg1, arg2);
			return 0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int op_Equality(IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			// ToObject is used without a type check, and both values are cast to
			// UnityEngine.Object. The == on the next step is therefore Unity's overloaded
			// equality, which also reports a destroyed object as equal to null.
			UnityEngine.Object arg0 = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 1);
			UnityEngine.Object arg1 = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 2);
			bool o = arg0 == arg1;
			// The comparison result goes back as a Lua boolean, which is what Lua expects from an
			// __eq handler.
			LuaInterface.LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_cacheRcTf(IntPtr L)
	{
		// o is declared before the try so the handler can report the object that failed, for
		// example nil, when the cast or the property read throws.
		object o = null;

		try
		{
			// Index 1 is the object being indexed; a property getter receives no other arguments.
			o = LuaInterface.ToLua.ToObject(L, 1);
			UIComponent obj = (UIComponent)o;
			UnityEngine.RectTransform ret = obj.cacheRcTf;
			// RectTransform is sealed, so PushSealed applies here as it does for GameObject.
			LuaInterface.ToLua.PushSealed(L, ret);
			return 1;
		}
		catch (Exception e)
		{
			// When the object is nil or not a UIComponent, this message is the error Lua reports
			// for reading cacheRcTf.
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index cacheRcTf on a nil value");
		}
	}
}
