// Stand-in for the Lua framework (LuaInterface) that the *Wrap.cs bindings were generated for. The
// Lua VM itself is the NuGet package KeraLua (Lua 5.4); this file holds the state, the class tables
// that BeginClass..EndClass build, and the object translator (one userdata per live C# object).
//
// A wrapped C# function never raises a Lua error itself: a long jump across C# frames hangs .NET.
// It reports the error (toluaL_exception, luaL_throw), its native entry returns an error marker and
// the message, and a small Lua trampoline around every entry raises the error on the Lua side.
using System;
using System.Collections.Generic;
using System.Linq;
using KeraLua;
using Lua = KeraLua.Lua;

namespace LuaInterface
{
    public delegate int LuaCSFunction(IntPtr luaState);

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type) { }
    }

    public class LuaException : Exception
    {
        public LuaException(string message) : base(message) { }
    }

    class ClassInfo
    {
        public Type type, baseType;
        public string name;
        public int tableRef;
        public readonly Dictionary<string, LuaCSFunction> getters = new Dictionary<string, LuaCSFunction>();
        public readonly Dictionary<string, LuaCSFunction> setters = new Dictionary<string, LuaCSFunction>();
    }

    public class LuaState : IDisposable
    {
        static readonly Dictionary<IntPtr, LuaState> states = new Dictionary<IntPtr, LuaState>();
        const string Bootstrap = @"
local ERR, searcher = ...
local pack, unpack = table.pack, table.unpack
local function wrap(cf)
  return function(...)
    local r = pack(cf(...))
    if r.n >= 1 and rawequal(r[1], ERR) then error(r[2], 2) end
    return unpack(r, 1, r.n)
  end
end
table.insert(package.searchers, 2, wrap(searcher))
return wrap";

        internal readonly Lua lua;
        readonly List<Delegate> keepAlive = new List<Delegate>();
        internal readonly Dictionary<Type, ClassInfo> classes = new Dictionary<Type, ClassInfo>();
        readonly Dictionary<string, ClassInfo> byName = new Dictionary<string, ClassInfo>();
        internal readonly Dictionary<int, object> objects = new Dictionary<int, object>();
        internal readonly Dictionary<object, int> handles = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);
        int nextHandle = 1, errRef, wrapRef, uboxRef, genericRef;
        ClassInfo current;
        internal string pendingError;

        /// <summary>Reads a script by file name ("a.b.lua"); DoFile and require go through it.</summary>
        public Func<string, byte[]> ScriptLoader { get; set; }

        public LuaState()
        {
            lua = new Lua(true) { Encoding = System.Text.Encoding.UTF8 };
            states[lua.Handle] = this;
        }

        internal static LuaState Get(IntPtr L)
        {
            LuaState s;
            if (states.TryGetValue(L, out s)) return s;
            Lua l = Lua.FromIntPtr(L);
            return states[l.MainThread.Handle];
        }

        internal IntPtr L { get { return lua.Handle; } }

        public void Start()
        {
            lua.NewTable();
            errRef = lua.Ref(LuaRegistry.Index);
            lua.NewTable();
            lua.NewTable();
            lua.PushString("v");
            lua.SetField(-2, "__mode");
            lua.SetMetaTable(-2);
            uboxRef = lua.Ref(LuaRegistry.Index);

            if (lua.LoadString(Bootstrap, "=tolua") != LuaStatus.OK) throw new LuaException(lua.ToString(-1));
            lua.RawGetInteger(LuaRegistry.Index, errRef);
            lua.PushCFunction(Native(Searcher));
            if (lua.PCall(2, 1, 0) != LuaStatus.OK) throw new LuaException(lua.ToString(-1));
            wrapRef = lua.Ref(LuaRegistry.Index);

            PushWrapped(TypeOf);
            lua.SetGlobal("typeof");
            PushWrapped(Print);
            lua.SetGlobal("print");
            genericRef = NewGenericMeta();
        }

        /// <summary>Turns a C# entry into a native one that reports a pending error as the marker and its message.</summary>
        KeraLua.LuaFunction Native(LuaCSFunction f)
        {
            KeraLua.LuaFunction d = L =>
            {
                int n;
                try { n = f(L); }
                catch (Exception e) { n = LuaDLL.toluaL_exception(L, e); }
                if (pendingError == null) return n;
                string m = pendingError;
                pendingError = null;
                Lua l = Lua.FromIntPtr(L);
                l.SetTop(0);
                l.RawGetInteger(LuaRegistry.Index, errRef);
                l.PushString(m);
                return 2;
            };
            keepAlive.Add(d);
            return d;
        }

        /// <summary>Pushes the Lua trampoline around a C# entry.</summary>
        void PushWrapped(LuaCSFunction f)
        {
            lua.RawGetInteger(LuaRegistry.Index, wrapRef);
            lua.PushCFunction(Native(f));
            lua.Call(1, 1);
        }

        int Searcher(IntPtr L)
        {
            Lua lua = Lua.FromIntPtr(L);
            string name = lua.ToString(1);
            byte[] code = ScriptLoader == null ? null : ScriptLoader(name + ".lua");
            if (code == null)
            {
                lua.PushString("\n\tno script '" + name + "' in the script bundle");
                return 1;
            }
            if (lua.LoadBuffer(code, "@" + name) != LuaStatus.OK) pendingError = lua.ToString(-1);
            return 1;
        }

        /// <summary>print goes to the engine's log, the values separated by tabs.</summary>
        int Print(IntPtr L)
        {
            Lua l = Lua.FromIntPtr(L);
            string[] parts = new string[l.GetTop()];
            for (int i = 0; i < parts.Length; i++) parts[i] = l.ToString(i + 1, true);
            UnityEngine.Debug.Log(string.Join("\t", parts));
            return 0;
        }

        /// <summary>typeof(Cls) gives the System.Type of a registered class table, or of an object.</summary>
        int TypeOf(IntPtr L)
        {
            Type t = TypeAt(L, 1);
            if (t == null) throw new LuaException("typeof: a class or object expected");
            ToLua.PushObject(L, t);
            return 1;
        }

        internal Type TypeAt(IntPtr L, int pos)
        {
            Lua l = Lua.FromIntPtr(L);
            if (l.Type(pos) == LuaType.Table)
            {
                l.GetField(pos, "__name");
                string n = l.ToString(-1);
                l.Pop(1);
                ClassInfo ci;
                return n != null && byName.TryGetValue(n, out ci) ? ci.type : null;
            }
            object o = ToLua.ToObject(L, pos);
            return o as Type ?? o?.GetType();
        }

        public void DoFile(string fileName)
        {
            string name = fileName.EndsWith(".lua") ? fileName.Substring(0, fileName.Length - 4) : fileName;
            byte[] code = ScriptLoader == null ? null : ScriptLoader(name + ".lua");
            if (code == null) throw new LuaException("cannot open " + name + ".lua");
            Run(code, name);
        }

        public void DoString(string chunk, string chunkName = "chunk")
        {
            Run(System.Text.Encoding.UTF8.GetBytes(chunk), chunkName);
        }

        void Run(byte[] code, string name)
        {
            int top = lua.GetTop();
            if (lua.LoadBuffer(code, "@" + name) != LuaStatus.OK || lua.PCall(0, 0, 0) != LuaStatus.OK)
            {
                string err = lua.ToString(-1);
                lua.SetTop(top);
                throw new LuaException(err);
            }
            lua.SetTop(top);
        }

        /// <summary>A global function, or null when the global is not one.</summary>
        public LuaFunction GetFunction(string name, bool beLogMiss = true)
        {
            // beLogMiss is ignored here: a missing global, or one that is not a function, gives
            // null with no log. In tolua's GetFunction, a miss is logged when beLogMiss is true.
            lua.GetGlobal(name);
            if (lua.Type(-1) != LuaType.Function) { lua.Pop(1); return null; }
            return new LuaFunction(this, lua.Ref(LuaRegistry.Index));
        }

        public LuaTable GetTable(string name)
        {
            lua.GetGlobal(name);
            if (lua.Type(-1) != LuaType.Table) { lua.Pop(1); return null; }
            return new LuaTable(this, lua.Ref(LuaRegistry.Index));
        }

        public object this[string name]
        {
            get { lua.GetGlobal(name); object o = ToLua.ToVar(L, -1); lua.Pop(1); return o; }
            set { ToLua.Push(L, value); lua.SetGlobal(name); }
        }

        // ---- class registration ----

        public void BeginClass(Type t, Type baseType, string name = null)
        {
            current = new ClassInfo { type = t, baseType = baseType, name = name ?? t.Name };
            lua.NewTable();
            current.tableRef = lua.Ref(LuaRegistry.Index);
        }

        void PushClassTable(ClassInfo ci) { lua.RawGetInteger(LuaRegistry.Index, ci.tableRef); }

        public void RegFunction(string name, LuaCSFunction func)
        {
            PushClassTable(current);
            PushWrapped(func);
            lua.SetField(-2, name);
            lua.Pop(1);
        }

        public void RegVar(string name, LuaCSFunction get, LuaCSFunction set)
        {
            if (get != null) current.getters[name] = get;
            if (set != null) current.setters[name] = set;
        }

        public void RegConstant(string name, double d)
        {
            PushClassTable(current);
            lua.PushNumber(d);
            lua.SetField(-2, name);
            lua.Pop(1);
        }

        public void EndClass()
        {
            ClassInfo ci = current;
            classes[ci.type] = ci;
            byName[ci.name] = ci;
            PushClassTable(ci);
            lua.PushString(ci.name);
            lua.SetField(-2, "__name");
            lua.PushBoolean(true);
            lua.SetField(-2, "__tolua");
            PushWrapped(L => Index(L, ci, true));
            lua.SetField(-2, "__index");
            PushWrapped(L => NewIndex(L, ci));
            lua.SetField(-2, "__newindex");
            lua.PushCFunction(Native(Collect));
            lua.SetField(-2, "__gc");
            lua.NewTable();
            PushWrapped(L => Index(L, ci, false));
            lua.SetField(-2, "__index");
            PushWrapped(L => NewIndex(L, ci));
            lua.SetField(-2, "__newindex");
            lua.SetMetaTable(-2);
            lua.SetGlobal(ci.name);
            current = null;
        }

        /// <summary>The nearest registered class of a type, walking its base types.</summary>
        ClassInfo ClassOf(Type t)
        {
            for (; t != null; t = t.BaseType)
            {
                ClassInfo ci;
                if (classes.TryGetValue(t, out ci)) return ci;
            }
            return null;
        }

        ClassInfo BaseOf(ClassInfo ci) { return ci.baseType == null ? null : ClassOf(ci.baseType); }

        /// <summary>
        /// obj.key and Cls.key: functions of the class table, then getters, then the same in each
        /// registered base class.
        /// </summary>
        int Index(IntPtr L, ClassInfo ci, bool instance)
        {
            Lua l = Lua.FromIntPtr(L);
            if (l.Type(2) != LuaType.String) { l.PushNil(); return 1; }
            string key = l.ToString(2);
            for (ClassInfo c = ci; c != null; c = BaseOf(c))
            {
                if (instance || c != ci)
                {
                    PushClassTable(c);
                    l.PushString(key);
                    if (l.RawGet(-2) != LuaType.Nil) return 1;
                    l.Pop(2);
                }
                LuaCSFunction get;
                if (c.getters.TryGetValue(key, out get))
                {
                    l.SetTop(2);
                    return get(L);
                }
            }
            l.PushNil();
            return 1;
        }

        int NewIndex(IntPtr L, ClassInfo ci)
        {
            Lua l = Lua.FromIntPtr(L);
            string key = l.ToString(2);
            for (ClassInfo c = ci; c != null; c = BaseOf(c))
            {
                LuaCSFunction set;
                if (key != null && c.setters.TryGetValue(key, out set))
                {
                    l.Remove(2);
                    return set(L);
                }
                if (key != null && c.getters.ContainsKey(key)) throw new LuaException(ci.name + "." + key + " is read-only");
            }
            if (l.Type(1) == LuaType.Table) { l.RawSet(1); return 0; }
            throw new LuaException("field or property " + key + " does not exist on " + ci.name);
        }

        /// <summary>The metatable of objects of no registered class: equality, text, and indexing for arrays and lists.</summary>
        int NewGenericMeta()
        {
            lua.NewTable();
            lua.PushBoolean(true);
            lua.SetField(-2, "__tolua");
            PushWrapped(ToLua.op_ToString);
            lua.SetField(-2, "__tostring");
            PushWrapped(L =>
            {
                System.Collections.IList list = ToLua.ToObject(L, 1) as System.Collections.IList;
                Lua l = Lua.FromIntPtr(L);
                if (list != null && l.IsInteger(2))
                {
                    long i = l.ToInteger(2);
                    ToLua.Push(L, i >= 0 && i < list.Count ? list[(int)i] : null);
                }
                else if (list != null && (l.ToString(2) == "Length" || l.ToString(2) == "Count")) l.PushInteger(list.Count);
                else l.PushNil();
                return 1;
            });
            lua.SetField(-2, "__index");
            PushWrapped(L =>
            {
                System.Collections.IList list = ToLua.ToObject(L, 1) as System.Collections.IList;
                Lua l = Lua.FromIntPtr(L);
                if (list == null || !l.IsInteger(2)) throw new LuaException("attempt to index a " + ToLua.ToObject(L, 1)?.GetType().Name);
                Type element = list.GetType().IsArray ? list.GetType().GetElementType() : list.GetType().GetGenericArguments().FirstOrDefault() ?? typeof(object);
                list[(int)l.ToInteger(2)] = ToLua.ChangeType(ToLua.ToVar(L, 3), element);
                return 0;
            });
            lua.SetField(-2, "__newindex");
            PushWrapped(L =>
            {
                System.Collections.ICollection c = ToLua.ToObject(L, 1) as System.Collections.ICollection;
                Lua.FromIntPtr(L).PushInteger(c == null ? 0 : c.Count);
                return 1;
            });
            lua.SetField(-2, "__len");
            PushWrapped(L =>
            {
                Lua.FromIntPtr(L).PushBoolean(Equals(ToLua.ToObject(L, 1), ToLua.ToObject(L, 2)));
                return 1;
            });
            lua.SetField(-2, "__eq");
            lua.PushCFunction(Native(Collect));
            lua.SetField(-2, "__gc");
            return lua.Ref(LuaRegistry.Index);
        }

        int Collect(IntPtr L)
        {
            int h = ToLua.HandleAt(L, 1);
            object o;
            if (h > 0 && objects.TryGetValue(h, out o))
            {
                objects.Remove(h);
                int now;
                if (handles.TryGetValue(o, out now) && now == h) handles.Remove(o);
            }
            return 0;
        }

        /// <summary>Pushes the one userdata of a live object, making it on first push.</summary>
        internal void PushObject(object o)
        {
            int h;
            if (handles.TryGetValue(o, out h))
            {
                lua.RawGetInteger(LuaRegistry.Index, uboxRef);
                if (lua.RawGetInteger(-1, h) == LuaType.UserData) { lua.Remove(-2); return; }
                lua.Pop(2);
            }
            h = nextHandle++;
            objects[h] = o;
            handles[o] = h;
            IntPtr block = lua.NewUserData(sizeof(int));
            System.Runtime.InteropServices.Marshal.WriteInt32(block, h);
            ClassInfo ci = ClassOf(o.GetType());
            if (ci != null) PushClassTable(ci);
            else lua.RawGetInteger(LuaRegistry.Index, genericRef);
            lua.SetMetaTable(-2);
            lua.RawGetInteger(LuaRegistry.Index, uboxRef);
            lua.PushCopy(-2);
            lua.RawSetInteger(-2, h);
            lua.Pop(1);
        }

        public void Dispose()
        {
            states.Remove(lua.Handle);
            lua.Close();
        }
    }
}
