using System.Collections.Generic;

namespace LIFE
{
    /// <summary>
    /// 事件系统: handlers are registered by event name, and DispatchMessage calls each handler of
    /// that name in registration order. A name with no handler is ignored.
    /// </summary>
    public class EventSystem
    {
        public delegate void EvtHandler(object param);

        private Dictionary<string, List<EvtHandler>> m_handlers = new Dictionary<string, List<EvtHandler>>();

        public void registerEvtHandler(string evtName, EvtHandler handler)
        {
            List<EvtHandler> list = null;
            if (!m_handlers.TryGetValue(evtName, out list))
            {
                list = new List<EvtHandler>();
                m_handlers.Add(evtName, list);
            }
            list.Add(handler);
        }

        public void DispatchMessage(string evtName, object param)
        {
            List<EvtHandler> list = null;
            if (string.IsNullOrEmpty(evtName) || !m_handlers.TryGetValue(evtName, out list))
            {
                return;
            }
            foreach (EvtHandler handler in list.ToArray())
            {
                handler(param);
            }
        }
    }
}
