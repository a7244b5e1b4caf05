// Stand-in for the Lua framework's conversions (ToLua, TypeChecker), its raw calls (LuaDLL), the
// references to Lua values (LuaTable, LuaFunction) and the delegates made from Lua functions
// (DelegateTraits). Vector2/Vector3 travel as tables {x,y,z}, Color as {r,g,b,a}; C# arrays and
// lists are userdata indexed from 0 with .Length.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using KeraLua;
using UnityEngine;
using Lua = KeraLua.Lua;

namespace LuaInterface
{
    /// <summary>
    /// Moves values between a KeraLua stack and C#. Numbers, strings and booleans map directly.
    /// Tables and functions become registry references (LuaTable, LuaFunction). Other C# objects go
    /// through LuaState as userdata, whose first four bytes hold a handle into its objects map, but
    /// only when the metatable carries a boolean __tolua field. Lua functions turn into typed
    /// delegates compiled from expression trees. Bad arguments throw LuaException, while luaL_throw
    /// and toluaL_exception only store a pending error on the LuaState.
    /// </summary>
    public static class LuaDLL
    {
        public static int lua_gettop(IntPtr L) { return Lua.FromIntPtr(L).GetTop(); }
        public static void lua_pushnumber(IntPtr L, double d) { Lua.FromIntPtr(L).PushNumber(d); }
        public static void lua_pushinteger(IntPtr L, long n) { Lua.FromIntPtr(L).PushInteger(n); }
        public static void lua_pushboolean(IntPtr L, bool b) { Lua.FromIntPtr(L).PushBoolean(b); }
        public static void lua_pushstring(IntPtr L, string s) { if (s == null) Lua.FromIntPtr(L).PushNil(); else Lua.FromIntPtr(L).PushString(s); }
        public static bool lua_toboolean(IntPtr L, int pos) { return Lua.FromIntPtr(L).ToBoolean(pos); }
        public static double lua_tonumber(IntPtr L, int pos) { return Lua.FromIntPtr(L).ToNumber(pos); }

        /// <summary>A number, or a LuaException (never a Lua error) for any other value.</summary>
        public static double luaL_checknumber(IntPtr L, int pos)
        {
            // The Lua C API's luaL_checknumber raises a Lua error for a non-number, but this stub
            // throws a C# LuaException instead, so the call returns to C# code rather than
            // unwinding the Lua stack.
            Lua l = Lua.FromIntPtr(L);
            if (!l.IsNumber(pos)) throw ToLua.ArgError(L, pos, "number");
            return l.ToNumber(pos);
        }
        public static bool luaL_checkboolean(IntPtr L, int pos)
        {
            Lua l = Lua.FromIntPtr(L);
            if (l.Type(pos) != LuaType.Boolean) throw ToLua.ArgError(L, pos, "boolean");
            return l.ToBoolean(pos);
        }

        /// <summary>Reports the message as the pending error of this call; the trampoline raises it.</summary>
        public static int luaL_throw(IntPtr L, string message)
        {
            LuaState.Get(L).pendingError = message;
            return 0;
        }

        /// <summary>Reports a C# exception as the pending error; with no object, the given message stands for it.</summary>
        public static int toluaL_exception(IntPtr L, Exception e, object o = null, string msg = null)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            return luaL_throw(L, o == null && msg != null ? msg : e.Message);
        }
    }

    public static class ToLua
    {
        internal static LuaException ArgError(IntPtr L, int pos, string expected)
        {
            // The wording copies the standard Lua argument error, but Lua puts the function's name
            // after the argument number and this message never does.
            return new LuaException(string.Format("bad argument #{0} ({1} expected, got {2})", pos, expected, Lua.FromIntPtr(L).TypeName(pos)));
        }

        public static void CheckArgsCount(IntPtr L, int count)
        {
            int n = Lua.FromIntPtr(L).GetTop();
            if (n != count) throw new LuaException(string.Format("no overload for method takes '{0}' arguments", n));
        }

        internal static int HandleAt(IntPtr L, int pos)
        {
            Lua l = Lua.FromIntPtr(L);
            if (l.Type(pos) != LuaType.UserData || !l.GetMetaTable(pos)) return 0;
            bool ours = l.GetField(-1, "__tolua") == LuaType.Boolean;
            l.Pop(2);
            return ours ? System.Runtime.InteropServices.Marshal.ReadInt32(l.ToUserData(pos)) : 0;
        }

        /// <summary>The C# object of a userdata; other values as ToVar gives them.</summary>
        public static object ToObject(IntPtr L, int pos)
        {
            int h = HandleAt(L, pos);
            if (h == 0) return Lua.FromIntPtr(L).Type(pos) == LuaType.UserData ? null : ToVar(L, pos);
            object o;
            return LuaState.Get(L).objects.TryGetValue(h, out o) ? o : null;
        }

        /// <summary>Any Lua value as C#: nil null, numbers double, tables LuaTable, functions LuaFunction.</summary>
        public static object ToVar(IntPtr L, int pos)
        {
            Lua l = Lua.FromIntPtr(L);
            switch (l.Type(pos))
            {
                case LuaType.Boolean: return l.ToBoolean(pos);
                case LuaType.Number: return l.ToNumber(pos);
                case LuaType.String: return l.ToString(pos, false);
                case LuaType.Table: return ToLuaTable(L, pos);
                case LuaType.Function: return ToLuaFunction(L, pos);
                case LuaType.UserData: return ToObject(L, pos);
                default: return null;
            }
        }

        static int RefAt(IntPtr L, int pos)
        {
            Lua l = Lua.FromIntPtr(L);
            l.PushCopy(pos);
            return l.Ref(LuaRegistry.Index);
        }

        public static LuaTable ToLuaTable(IntPtr L, int pos)
        {
            return Lua.FromIntPtr(L).Type(pos) == LuaType.Table ? new LuaTable(LuaState.Get(L), RefAt(L, pos)) : null;
        }
        static LuaFunction ToLuaFunction(IntPtr L, int pos) { return new LuaFunction(LuaState.Get(L), RefAt(L, pos)); }

        public static string CheckString(IntPtr L, int pos)
        {
            Lua l = Lua.FromIntPtr(L);
            if (l.IsNil(pos)) return null;
            if (!l.IsStringOrNumber(pos)) throw ArgError(L, pos, "string");
            return l.ToString(pos, false);
        }

        public static LuaTable CheckLuaTable(IntPtr L, int pos)
        {
            LuaType t = Lua.FromIntPtr(L).Type(pos);
            if (t == LuaType.Nil || t == LuaType.None) return null;
            if (t != LuaType.Table) throw ArgError(L, pos, "table");
            return ToLuaTable(L, pos);
        }

        public static LuaFunction CheckLuaFunction(IntPtr L, int pos)
        {
            LuaType t = Lua.FromIntPtr(L).Type(pos);
            if (t == LuaType.Nil || t == LuaType.None) return null;
            if (t != LuaType.Function) throw ArgError(L, pos, "function");
            return ToLuaFunction(L, pos);
        }

        public static Type CheckMonoType(IntPtr L, int pos)
        {
            Type t = LuaState.Get(L).TypeAt(L, pos);
            if (t == null || !(ToObject(L, pos) is Type) && Lua.FromIntPtr(L).Type(pos) != LuaType.Table) throw ArgError(L, pos, "Type");
            return t;
        }

        public static object CheckObject<T>(IntPtr L, int pos) { return CheckObject(L, pos, typeof(T)); }

        /// <summary>An object of the type, or nil; a Lua list of tables stands for IList&lt;LuaTable&gt;.</summary>
        public static object CheckObject(IntPtr L, int pos, Type type)
        {
            Lua l = Lua.FromIntPtr(L);
            if (l.IsNoneOrNil(pos)) return null;
            if (l.Type(pos) == LuaType.Table && type.IsAssignableFrom(typeof(List<LuaTable>)))
            {
                LuaTable t = ToLuaTable(L, pos);
                List<LuaTable> list = new List<LuaTable>();
                for (int i = 1; i <= t.Length; i++) list.Add(t[i] as LuaTable);
                return list;
            }
            object o = ToObject(L, pos);
            if (!type.IsInstanceOfType(o)) throw ArgError(L, pos, type.Name);
            return o;
        }

        public static T[] CheckObjectArray<T>(IntPtr L, int pos)
        {
            Lua l = Lua.FromIntPtr(L);
            if (l.IsNoneOrNil(pos)) return null;
            if (l.Type(pos) == LuaType.Table)
            {
                LuaTable t = ToLuaTable(L, pos);
                T[] a = new T[t.Length];
                for (int i = 0; i < a.Length; i++)
                {
                    object v = t[i + 1];
                    if (v != null && !(v is T)) throw ArgError(L, pos, typeof(T).Name + "[]");
                    a[i] = (T)v;
                }
                return a;
            }
            T[] arr = ToObject(L, pos) as T[];
            if (arr == null) throw ArgError(L, pos, typeof(T).Name + "[]");
            return arr;
        }

        /// <summary>A delegate of the type: from a Lua function, or one pushed before; nil gives null.</summary>
        public static Delegate CheckDelegate<T>(IntPtr L, int pos)
        {
            Lua l = Lua.FromIntPtr(L);
            if (l.IsNoneOrNil(pos)) return null;
            if (l.Type(pos) == LuaType.Function) return DelegateTraits<T>.Create(ToLuaFunction(L, pos));
            Delegate d = ToObject(L, pos) as Delegate;
            if (!(d is T)) throw ArgError(L, pos, typeof(T).Name);
            return d;
        }

        public static Vector2 ToVector2(IntPtr L, int pos) { Vector3 v = ToVector3(L, pos); return new Vector2(v.x, v.y); }
        public static Vector3 ToVector3(IntPtr L, int pos)
        {
            return new Vector3(Field(L, pos, "x", 1, 0), Field(L, pos, "y", 2, 0), Field(L, pos, "z", 3, 0));
        }
        public static Color ToColor(IntPtr L, int pos)
        {
            return new Color(Field(L, pos, "r", 1, 0), Field(L, pos, "g", 2, 0), Field(L, pos, "b", 3, 0), Field(L, pos, "a", 4, 1));
        }
        static float Field(IntPtr L, int pos, string name, int index, float fallback)
        {
            Lua l = Lua.FromIntPtr(L);
            if (l.Type(pos) != LuaType.Table) return fallback;
            if (l.GetField(pos, name) == LuaType.Nil) { l.Pop(1); l.GetInteger(pos, index); }
            float f = l.IsNumber(-1) ? (float)l.ToNumber(-1) : fallback;
            l.Pop(1);
            return f;
        }

        static void PushTable(Lua l, params (string, float)[] fields)
        {
            l.CreateTable(0, fields.Length);
            foreach (var f in fields) { l.PushNumber(f.Item2); l.SetField(-2, f.Item1); }
        }

        public static void PushObject(IntPtr L, object o)
        {
            if (o == null || o is UnityEngine.Object u && u == null) Lua.FromIntPtr(L).PushNil();
            else LuaState.Get(L).PushObject(o);
        }

        public static void PushSealed<T>(IntPtr L, T o) { Push(L, o); }

        /// <summary>Any C# value: primitives as Lua values, vectors and colours as tables, the rest as userdata.</summary>
        public static void Push(IntPtr L, object o)
        {
            Lua l = Lua.FromIntPtr(L);
            switch (o)
            {
                case null: l.PushNil(); break;
                case LuaBaseRef r: r.Push(L); break;
                case string s: l.PushString(s); break;
                case bool b: l.PushBoolean(b); break;
                case Enum e: l.PushInteger(Convert.ToInt64(e)); break;
                case int _: case long _: case short _: case byte _: case uint _: l.PushInteger(Convert.ToInt64(o)); break;
                case float _: case double _: case decimal _: l.PushNumber(Convert.ToDouble(o)); break;
                case Vector2 v2: PushTable(l, ("x", v2.x), ("y", v2.y)); break;
                case Vector3 v3: PushTable(l, ("x", v3.x), ("y", v3.y), ("z", v3.z)); break;
                case Vector4 v4: PushTable(l, ("x", v4.x), ("y", v4.y), ("z", v4.z), ("w", v4.w)); break;
                case Color c: PushTable(l, ("r", c.r), ("g", c.g), ("b", c.b), ("a", c.a)); break;
                default: PushObject(L, o); break;
            }
        }

        public static int op_ToString(IntPtr L)
        {
            object o = ToObject(L, 1);
            Lua.FromIntPtr(L).PushString(o == null ? "nil" : o.ToString());
            return 1;
        }

        /// <summary>A value read from Lua in the C# type asked for.</summary>
        internal static object ChangeType(object v, Type t)
        {
            if (v == null || t.IsInstanceOfType(v)) return v;
            if (t.IsEnum) return Enum.ToObject(t, Convert.ToInt64(v));
            if (v is IConvertible && typeof(IConvertible).IsAssignableFrom(t)) return Convert.ChangeType(v, t, System.Globalization.CultureInfo.InvariantCulture);
            throw new LuaException("cannot convert " + v.GetType().Name + " to " + t.Name);
        }
    }

    public static class TypeChecker
    {
        /// <summary>True when the value at pos suits the type: nil suits any reference type.</summary>
        static bool Fits(IntPtr L, int pos, Type t)
        {
            Lua l = Lua.FromIntPtr(L);
            LuaType lt = l.Type(pos);
            if (lt == LuaType.None) return false;
            if (t == typeof(bool)) return lt == LuaType.Boolean;
            if (t.IsPrimitive || t.IsEnum) return lt == LuaType.Number;
            if (lt == LuaType.Nil) return true;
            if (t == typeof(string)) return lt == LuaType.String || lt == LuaType.Number;
            if (t == typeof(LuaTable)) return lt == LuaType.Table;
            if (t == typeof(LuaFunction)) return lt == LuaType.Function;
            if (t == typeof(Type)) return LuaState.Get(L).TypeAt(L, pos) != null && (lt == LuaType.Table || ToLua.ToObject(L, pos) is Type);
            if (typeof(Delegate).IsAssignableFrom(t) && lt == LuaType.Function) return true;
            return t.IsInstanceOfType(ToLua.ToObject(L, pos));
        }
        public static bool CheckTypes<T1>(IntPtr L, int pos) { return Fits(L, pos, typeof(T1)); }
        public static bool CheckTypes<T1, T2>(IntPtr L, int pos) { return Fits(L, pos, typeof(T1)) && Fits(L, pos + 1, typeof(T2)); }
        public static bool CheckTypes<T1, T2, T3>(IntPtr L, int pos) { return CheckTypes<T1, T2>(L, pos) && Fits(L, pos + 2, typeof(T3)); }
    }

    /// <summary>A reference to a Lua value held in the registry.</summary>
    public abstract class LuaBaseRef : IDisposable
    {
        protected readonly LuaState state;
        protected int reference;
        internal LuaBaseRef(LuaState state, int reference) { this.state = state; this.reference = reference; }
        internal void Push(IntPtr L) { Lua.FromIntPtr(L).RawGetInteger(LuaRegistry.Index, reference); }
        protected Lua lua { get { return state.lua; } }
        public void Dispose()
        {
            if (reference > 0) lua.Unref(LuaRegistry.Index, reference);
            reference = 0;
        }
        public override bool Equals(object o)
        {
            LuaBaseRef r = o as LuaBaseRef;
            if (r == null || r.state != state) return false;
            Push(state.L);
            r.Push(state.L);
            bool same = lua.RawEqual(-1, -2);
            lua.Pop(2);
            return same;
        }
        public override int GetHashCode() { return state.GetHashCode(); }
    }

    public class LuaTable : LuaBaseRef
    {
        internal LuaTable(LuaState state, int reference) : base(state, reference) { }

        object Get(Action<Lua> key)
        {
            Push(state.L);
            key(lua);
            lua.GetTable(-2);
            object v = ToLua.ToVar(state.L, -1);
            lua.Pop(2);
            return v;
        }
        void Set(Action<Lua> key, object value)
        {
            Push(state.L);
            key(lua);
            ToLua.Push(state.L, value);
            lua.SetTable(-3);
            lua.Pop(1);
        }
        public object this[int index] { get { return Get(l => l.PushInteger(index)); } set { Set(l => l.PushInteger(index), value); } }
        public object this[string key] { get { return Get(l => l.PushString(key)); } set { Set(l => l.PushString(key), value); } }

        /// <summary>The length of the table's array part, as # gives it.</summary>
        public int Length
        {
            get
            {
                Push(state.L);
                int n = (int)lua.RawLen(-1);
                lua.Pop(1);
                return n;
            }
        }
        public override string ToString() { return "table"; }
    }

    public class LuaFunction : LuaBaseRef
    {
        internal LuaFunction(LuaState state, int reference) : base(state, reference) { }

        /// <summary>Calls the function; a Lua error becomes a LuaException with its message.</summary>
        public object[] Call(params object[] args)
        {
            IntPtr L = state.L;
            int top = lua.GetTop();
            Push(L);
            args = args ?? new object[] { null };
            foreach (object a in args) ToLua.Push(L, a);
            if (lua.PCall(args.Length, -1, 0) != LuaStatus.OK)
            {
                string err = lua.ToString(-1);
                lua.SetTop(top);
                throw new LuaException(err);
            }
            object[] results = new object[lua.GetTop() - top];
            for (int i = 0; i < results.Length; i++) results[i] = ToLua.ToVar(L, top + 1 + i);
            lua.SetTop(top);
            return results;
        }

        public void Call<T1>(T1 arg1) { Call(new object[] { arg1 }); }
    }

    /// <summary>Delegates of any type that call a Lua function, with a self table first when one is bound.</summary>
    public static class DelegateTraits<T>
    {
        public static Delegate Create(LuaFunction func) { return Create(func, null); }

        public static Delegate Create(LuaFunction func, LuaTable self)
        {
            MethodInfo invoke = typeof(T).GetMethod("Invoke");
            ParameterExpression[] ps = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            Expression call = Expression.Call(Expression.Constant(new Target(func, self)), typeof(Target).GetMethod("Run"),
                Expression.NewArrayInit(typeof(object), ps.Select(p => Expression.Convert(p, typeof(object)))),
                Expression.Constant(invoke.ReturnType, typeof(Type)));
            Expression body = invoke.ReturnType == typeof(void) ? call : Expression.Convert(call, invoke.ReturnType);
            return Expression.Lambda(typeof(T), body, ps).Compile();
        }

        sealed class Target
        {
            readonly LuaFunction func;
            readonly LuaTable self;
            public Target(LuaFunction func, LuaTable self) { this.func = func; this.self = self; }
            public object Run(object[] args, Type returnType)
            {
                object[] results = func.Call(self == null ? args : new object[] { self }.Concat(args).ToArray());
                if (returnType == typeof(void)) return null;
                object r = results.FirstOrDefault();
                return r == null && returnType.IsValueType ? Activator.CreateInstance(returnType) : ToLua.ChangeType(r, returnType);
            }
        }
    }
}
