/*
 * Exposes the MonoBehaviour ComponentHit to Lua through ToLua bindings. Register adds a click
 * method, equality, string conversion and three read/write fields to the class. Each binding is a
 * static callback that takes the instance from Lua stack index 1 and any new value from index 2.
 * It returns the number of values it pushed back to Lua. Any C# exception is caught and turned
 * into a Lua error by toluaL_exception, so none escapes into native Lua code.
 */
using System;
using LuaInterface;
using UnityEngine;

public class ComponentHitWrap
{
    public static void Register(LuaState L)
    {
        // Every RegFunction and RegVar call must come between BeginClass and EndClass so that it
        // attaches to ComponentHit's Lua class rather than to another one.
        L.BeginClass(typeof(ComponentHit), typeof(MonoBehaviour), null);
        L.RegFunction("OnClickEvent", OnClickEvent);
        // Lua's == on two ComponentHit values goes through op_Equality, which compares them as
        // UnityEngine.Object.
        L.RegFunction("__eq", op_Equality);
        L.RegFunction("__tostring", ToLua.op_ToString);
        L.RegVar("luaCaller", get_luaCaller, set_luaCaller);
        L.RegVar("luaFunc", get_luaFunc, set_luaFunc);
        L.RegVar("luaParam", get_luaParam, set_luaParam);
        L.EndClass();
    }

    /// <summary>
    /// The attribute lets this static method be handed to native Lua as a callback when code is
    /// compiled ahead of time.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    private static int OnClickEvent(IntPtr L)
    {
        int result;
        try
        {
            // The call must receive exactly one argument, the instance, as in hit:OnClickEvent();
            // any other count raises a Lua error through the catch below.
            ToLua.CheckArgsCount(L, 1);
            var componentHit = (ComponentHit) ToLua.CheckObject<ComponentHit>(L, 1);
            componentHit.OnClickEvent();
            // Zero tells Lua the call returns nothing.
            result = 0;
        }
        catch (Exception e)
        {
            result = LuaDLL.toluaL_exception(L, e);
        }

        return result;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    private static int op_Equality(IntPtr L)
    {
        int result;
        try
        {
            ToLua.CheckArgsCount(L, 2);
            // ToObject does no type check here, so a value that is not a UnityEngine.Object makes
            // this cast throw, and the catch reports it.
            UnityEngine.Object obj = (UnityEngine.Object) ToLua.ToObject(L, 1);
            UnityEngine.Object obj2 = (UnityEngine.Object) ToLua.ToObject(L, 2);
            // Unity's overloaded == is used, so a destroyed object compares equal to null instead
            // of being compared by reference.
            bool flag = obj == obj2;
            LuaDLL.lua_pushboolean(L, flag);
            result = 1;
        }
        catch (Exception e)
        {
            result = LuaDLL.toluaL_exception(L, e);
        }

        return result;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    private static int get_luaCaller(IntPtr L)
    {
        // o is declared before the try so the catch can pass it on; if it is still null, the
        // nil-index message given there is reported.
        object o = null;

        int result;
        try
        {
            o = ToLua.ToObject(L, 1);
            // Nothing checks for nil first: a nil first argument leaves o null, and the field
            // access below throws.
            var componentHit = (ComponentHit) o;
            LuaTable luaTable = componentHit.luaCaller;
            ToLua.Push(L, luaTable);
            result = 1;
        }
        catch (Exception e)
        {
            result = LuaDLL.toluaL_exception(L, e, o, "attempt to index luaCaller on a nil value");
        }

        return result;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    private static int get_luaFunc(IntPtr L)
    {
        object o = null;

        int result;
        try
        {
            o = ToLua.ToObject(L, 1);
            var componentHit = (ComponentHit) o;
            LuaFunction luaFunction = componentHit.luaFunc;
            ToLua.Push(L, luaFunction);
            result = 1;
        }
        catch (Exception e)
        {
            result = LuaDLL.toluaL_exception(L, e, o, "attempt to index luaFunc on a nil value");
        }

        return result;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    private static int get_luaParam(IntPtr L)
    {
        object o = null;

        int result;
        try
        {
            o = ToLua.ToObject(L, 1);
            var componentHit = (ComponentHit) o;
            LuaTable luaTable = componentHit.luaParam;
            ToLua.Push(L, luaTable);
            result = 1;
        }
        catch (Exception e)
        {
            result = LuaDLL.toluaL_exception(L, e, o, "attempt to index luaParam on a nil value");
        }

        return result;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    private static int set_luaCaller(IntPtr L)
    {
        object o = null;

        int result;
        try
        {
            o = ToLua.ToObject(L, 1);
            var componentHit = (ComponentHit) o;
            // CheckLuaTable raises an error unless argument 2 is accepted as a table, so a wrong
            // type never reaches the field.
            LuaTable caller = ToLua.CheckLuaTable(L, 2);
            componentHit.luaCaller = caller;
            result = 0;
        }
        catch (Exception e)
        {
            result = LuaDLL.toluaL_exception(L, e, o, "attempt to index luaCaller on a nil value");
        }

        return result;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    private static int set_luaFunc(IntPtr L)
    {
        object o = null;

        int result;
        try
        {
            o = ToLua.ToObject(L, 1);
            var componentHit = (ComponentHit) o;
            // A value that CheckLuaFunction rejects raises a Lua error, and luaFunc keeps its old
            // value.
            LuaFunction luaFunction = ToLua.CheckLuaFunction(L, 2);
            componentHit.luaFunc = luaFunction;
            result = 0;
        }
        catch (Exception e)
        {
            result = LuaDLL.toluaL_exception(L, e, o, "attempt to index luaFunc on a nil value");
        }

        return result;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    private static int set_luaParam(IntPtr L)
    {
        object o = null;

        int result;
        try
        {
            o = ToLua.ToObject(L, 1);
            var componentHit = (ComponentHit) o;
            LuaTable param = ToLua.CheckLuaTable(L, 2);
            componentHit.luaParam = param;
            // Setters push nothing, so they return zero.
            result = 0;
        }
        catch (Exception e)
        {
            result = LuaDLL.toluaL_exception(L, e, o, "attempt to index luaParam on a nil value");
        }

        return result;
    }
}
