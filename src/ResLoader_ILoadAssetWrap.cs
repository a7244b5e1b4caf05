/*
 * Binds the nested type ResLoader.ILoadAsset to Lua as a record of four fields with getters only.
 * Each getter takes the object from stack slot 1, pushes one field and returns 1. A nil or
 * wrong-typed slot throws inside the try and becomes a Lua error through toluaL_exception with a
 * nil-value message.
 */
using System;
using LuaInterface;

public class ResLoader_ILoadAssetWrap
{
    public static void Register(LuaState L)
    {
        // What LoadGameObj hands to Lua; its four assets are read-only, so no setter is registered.
        L.BeginClass(typeof(ResLoader.ILoadAsset), typeof(System.Object), null);
        L.RegFunction("__tostring", ToLua.op_ToString);
        L.RegVar("gameObj", get_gameObj, null);
        L.RegVar("txtAsset", get_txtAsset, null);
        L.RegVar("textureAsset", get_textureAsset, null);
        L.RegVar("animatorController", get_animatorController, null);
        L.EndClass();
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    private static int get_gameObj(IntPtr L)
    {
        // Kept outside the try so the catch can hand toluaL_exception the object, which is null
        // when slot 1 was nil.
        object o = null;

        int result;
        try
        {
            o = ToLua.ToObject(L, 1);
            var loadAsset = (ResLoader.ILoadAsset) o;
            // Only gameObj goes through PushSealed. GameObject is a sealed class, so the binding
            // can be taken from the declared type without checking the object's runtime type.
            ToLua.PushSealed(L, loadAsset.gameObj);
            result = 1;
        }
        catch (Exception e)
        {
            result = LuaDLL.toluaL_exception(L, e, o, "attempt to index gameObj on a nil value");
        }

        return result;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    private static int get_txtAsset(IntPtr L)
    {
        object o = null;

        int result;
        try
        {
            o = ToLua.ToObject(L, 1);
            var loadAsset = (ResLoader.ILoadAsset) o;
            // The other three fields use the general Push, which chooses the binding from the
            // value itself.
            ToLua.Push(L, loadAsset.txtAsset);
            result = 1;
        }
        catch (Exception e)
        {
            result = LuaDLL.toluaL_exception(L, e, o, "attempt to index txtAsset on a nil value");
        }

        return result;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    private static int get_textureAsset(IntPtr L)
    {
        object o = null;

        int result;
        try
        {
            o = ToLua.ToObject(L, 1);
            var loadAsset = (ResLoader.ILoadAsset) o;
            ToLua.Push(L, loadAsset.textureAsset);
            result = 1;
        }
        catch (Exception e)
        {
            result = LuaDLL.toluaL_exception(L, e, o, "attempt to index textureAsset on a nil value");
        }

        return result;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    private static int get_animatorController(IntPtr L)
    {
        object o = null;

        int result;
        try
        {
            o = ToLua.ToObject(L, 1);
            var loadAsset = (ResLoader.ILoadAsset) o;
            ToLua.Push(L, loadAsset.animatorController);
            result = 1;
        }
        catch (Exception e)
        {
            result = LuaDLL.toluaL_exception(L, e, o, "attempt to index animatorController on a nil value");
        }

        return result;
    }
}
