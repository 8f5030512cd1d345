/*
 * Typed Subcribe by message name. Each payload is cast to T, so a mismatched type throws.
 */
using Zero.Bus;

namespace Talvavik
{
    public static class BusExt {
        public static void Subcribe<T>(this IBus bus, string msg, System.Action<T> action)
        {
            bus.Subcribe (msg, (object obj) => {
                action ((T)obj);
            });
        }        
    }
}
