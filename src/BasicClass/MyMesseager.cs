/*
 * Dispatches messages by string key. Handlers registered under a key are kept in registration
 * order. Notify calls them synchronously on the caller's thread, running only those whose delegate
 * type fits the call, so a no-payload Notify skips Action<T> handlers.
 */
using System;
using System.Collections.Generic;

namespace DCS_100.BasicClass
{
    /// <summary>
    /// 视图模型之间的消息: 按名字登记处理方法, 发送时同步调用该名字下的每一个
    /// </summary>
    public class MyMesseager
    {
        private readonly Dictionary<string, List<Delegate>> handlers = new Dictionary<string, List<Delegate>>();

        public void Register(string key, Action handler)
        {
            Add(key, handler);
        }

        public void Register<T>(string key, Action<T> handler)
        {
            Add(key, handler);
        }

        public void Notify(string key)
        {
            foreach (Delegate handler in Handlers(key))
                if (handler is Action action)
                    action();
        }

        public void Notify<T>(string key, T payload)
        {
            foreach (Delegate handler in Handlers(key))
                if (handler is Action<T> action)
                    action(payload);
        }

        private void Add(string key, Delegate handler)
        {
            if (!handlers.TryGetValue(key, out List<Delegate> list))
                handlers[key] = list = new List<Delegate>();
            list.Add(handler);
        }

        private Delegate[] Handlers(string key)
        {
            // A snapshot array lets a handler register further handlers during Notify without
            // altering the loop. An unknown key yields an empty array, so notifying it does
            // nothing.
            return handlers.TryGetValue(key, out List<Delegate> list) ? list.ToArray() : new Delegate[0];
        }
    }
}
