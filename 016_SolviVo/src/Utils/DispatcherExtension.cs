/*
 * Extension methods that run a delegate on the Dispatcher owning a DispatcherObject, such as
 * Application.Current or a window. Each method throws ArgumentNullException for a null object or
 * delegate. The Invoke overloads run the delegate straight away when the caller is already on the
 * dispatcher's thread, and otherwise block until the dispatcher has run it.
 */
using System;
using System.Windows.Threading;

namespace SolviVo.Utils
{
    public static class DispatcherExtension
    {
        /// <summary>
        /// 线程Invoke调用
        /// </summary>
        /// <typeparam name="T">调用方法的返回值</typeparam>
        /// <param name="dispatcherObject">实例对象</param>
        /// <param name="func">调用的方法</param>
        /// <returns>返回值</returns>
        public static T Invoke<T>(this DispatcherObject dispatcherObject, Func<T> func)
        {
            if (dispatcherObject == null)
                throw new ArgumentNullException("dispatcherObject");
            if (func == null)
                throw new ArgumentNullException("func");
            // CheckAccess is true on the dispatcher's own thread, so the delegate is called
            // directly instead of going through the dispatcher queue.
            if (dispatcherObject.Dispatcher.CheckAccess())
            {
                return func();
            }
            // Dispatcher.Invoke blocks the calling thread until the delegate has run, then returns
            // its result.
            return dispatcherObject.Dispatcher.Invoke(func);
        }

        /// <summary>
        /// 线程Invoke调用
        /// </summary>
        /// <param name="dispatcherObject">实例对象</param>
        /// <param name="invokeAction">调用的方法</param>
        public static void Invoke(this DispatcherObject dispatcherObject, Action invokeAction)
        {
            if (dispatcherObject == null)
                throw new ArgumentNullException("dispatcherObject");
            if (invokeAction == null)
                throw new ArgumentNullException("invokeAction");
            if (dispatcherObject.Dispatcher.CheckAccess())
            {
                invokeAction();
                return;
            }
            dispatcherObject.Dispatcher.Invoke(invokeAction);
        }

        /// <summary>
        /// BeginInvoke
        /// </summary>
        /// <param name="dispatcherObject">实例对象</param>
        /// <param name="invokeAction">调用的动作</param>
        /// <param name="priority">优先级</param>
        public static void BeginInvoke(this DispatcherObject dispatcherObject, Action invokeAction, DispatcherPriority priority= DispatcherPriority.Background)
        {
            if (dispatcherObject == null)
                throw new ArgumentNullException("dispatcherObject");
            if (invokeAction == null)
                throw new ArgumentNullException("invokeAction");
            // Always queued, even on the owning thread, and runs later at the given priority
            // (Background by default). The caller does not wait and gets no result.
            dispatcherObject.Dispatcher.BeginInvoke(priority, invokeAction);
    
        }
    }
}
