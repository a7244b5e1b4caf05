/*
 * Makes three fields of the ObjectColliderHit component readable and writable from Lua; luaFun
 * takes only a function, and luaCaller and luaParam take only tables. Every accessor finds the
 * component at stack slot 1 and sets result inside the try: 1 after pushing a value, 0 after a
 * store. Any exception becomes a Lua error through toluaL_exception, for example a nil slot or an
 * object of another type failing the cast.
 */
using System;
using LuaInterface;
using UnityEngine;

public class ObjectColliderHitWrap
{
    public static void Register(LuaState L)
    {
        // MonoBehaviour is named as the base class, so a key not found here is looked up in that
        // class's binding.
        L.BeginClass(typeof(ObjectColliderHit), typeof(MonoBehaviour), null);
        L.RegFunction("__eq", op_Equality);
        L.RegFunction("__tostring", ToLua.op_ToString);
        L.RegVar("luaFun", get_luaFun, set_luaFun);
        L.RegVar("luaCaller", get_luaCaller, set_luaCaller);
        L.RegVar("luaParam", get_luaParam, set_luaParam);
        L.EndClass();
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    private static int op_Equality(IntPtr L)
    {
        int result;
        try
        {
            ToLua.CheckArgsCount(L, 2);
            UnityEngine.Object obj = (UnityEngine.Object) ToLua.ToObject(L, 1);
            UnityEngine.Object obj2 = (UnityEngine.Object) ToLua.ToObject(L, 2);
            // Uses Unity's == for UnityEngine.Object, under which a destroyed component equals
            // nil.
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
    private static int get_luaFun(IntPtr L)
    {
        // Declared before the try so the catch can pass the object, or null when slot 1 held nil,
        // with the nil-value message.
        object o = null;

        int result;
        try
        {
            o = ToLua.ToObject(L, 1);
            var colliderHit = (ObjectColliderHit) o;
            // The stored LuaFunction reference is pushed back as it is, so Lua gets the same
            // function that was set.
            ToLua.Push(L, colliderHit.luaFun);
            result = 1;
        }
        catch (Exception e)
        {
            result = LuaDLL.toluaL_exception(L, e, o, "attempt to index luaFun on a nil value");
        }

        return result;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    private static int get_luaCaller(IntPtr L)
    {
        object o = null;

        int result;
        try
        {
            o = ToLua.ToObject(L, 1);
            var colliderHit = (ObjectColliderHit) o;
            ToLua.Push(L, colliderHit.luaCaller);
            result = 1;
        }
        catch (Exception e)
        {
            result = LuaDLL.toluaL_exception(L, e, o, "attempt to index luaCaller on a nil value");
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
            var colliderHit = (ObjectColliderHit) o;
            ToLua.Push(L, colliderHit.luaParam);
            result = 1;
        }
        catch (Exception e)
        {
            result = LuaDLL.toluaL_exception(L, e, o, "attempt to index luaParam on a nil value");
        }

        return result;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    private static int set_luaFun(IntPtr L)
    {
        object o = null;

        int result;
        try
        {
            o = ToLua.ToObject(L, 1);
            var colliderHit = (ObjectColliderHit) o;
            // A value of the wrong type throws before the assignment, so the field keeps its old
            // function.
            colliderHit.luaFun = ToLua.CheckLuaFunction(L, 2);
            result = 0;
        }
        catch (Exception e)
        {
            result = LuaDLL.toluaL_exception(L, e, o, "attempt to index luaFun on a nil value");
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
            var colliderHit = (ObjectColliderHit) o;
            // luaCaller and luaParam take only tables here: writing a number or a string as
            // luaParam raises an error instead of being stored.
            colliderHit.luaCaller = ToLua.CheckLuaTable(L, 2);
            result = 0;
        }
        catch (Exception e)
        {
            result = LuaDLL.toluaL_exception(L, e, o, "attempt to index luaCaller on a nil value");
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
            var colliderHit = (ObjectColliderHit) o;
            colliderHit.luaParam = ToLua.CheckLuaTable(L, 2);
            result = 0;
        }
        catch (Exception e)
        {
            result = LuaDLL.toluaL_exception(L, e, o, "attempt to index luaParam on a nil value");
        }

        return result;
    }
}
