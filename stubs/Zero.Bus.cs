// Stand-in for the Zero engine's message bus (Zero.Bus) and its server connection: named and typed
// subscriptions, UI ones that run on the UI loop, and Send to the connection, which records what is sent.
using System;
using System.Collections.Generic;
using Zero.Games.Engine;

namespace Zero.Bus
{
    public interface IBus
    {
        void Subcribe<T>(Action<T> action);
        void Subcribe(string name, Action<object> action);
        void SubcribeUI(string name, Action<object> action);
        void SubcribeUI<T>(Action<T> action);
        void SubcribeUIWithFilter<T>(Action<T> action, Func<bool> filter);
        void Send(object message);
        void Publish(string name, object payload = null);
        void PublishMessage(object message, int delay = 0);
    }

    /// <summary>The game server connection: what the client sends is recorded here.</summary>
    public class Connection
    {
        public List<object> Sent { get; } = new List<object>();
        public string Address { get; private set; }

        public void Connect(string address)
        {
            Address = address;
            Console.WriteLine("connecting to {0}", address);
        }

        public void Send(object message)
        {
            Sent.Add(message);
            Console.WriteLine("sent {0}", message.GetType().Name);
        }
    }

    public class Bus : IBus
    {
        readonly Connection _connection;
        readonly List<KeyValuePair<string, Action<object>>> _named = new List<KeyValuePair<string, Action<object>>>();
        readonly List<KeyValuePair<Type, Action<object>>> _typed = new List<KeyValuePair<Type, Action<object>>>();

        public Bus(Connection connection)
        {
            _connection = connection;
        }

        public void Subcribe<T>(Action<T> action)
        {
            _typed.Add(new KeyValuePair<Type, Action<object>>(typeof(T), m => action((T)m)));
        }

        public void Subcribe(string name, Action<object> action)
        {
            _named.Add(new KeyValuePair<string, Action<object>>(name, action));
        }

        public void SubcribeUI(string name, Action<object> action)
        {
            Subcribe(name, m => UiLoop.Post(() => action(m)));
        }

        public void SubcribeUI<T>(Action<T> action)
        {
            Subcribe<T>(m => UiLoop.Post(() => action(m)));
        }

        public void SubcribeUIWithFilter<T>(Action<T> action, Func<bool> filter)
        {
            SubcribeUI<T>(m =>
            {
                if (filter()) action(m);
            });
        }

        public void Send(object message)
        {
            _connection.Send(message);
        }

        public void Publish(string name, object payload = null)
        {
            foreach (var s in _named.ToArray())
                if (s.Key == name) s.Value(payload);
        }

        /// <summary>Hands the message to the subscribers of its type, at once or after the delay.</summary>
        public void PublishMessage(object message, int delay = 0)
        {
            if (delay > 0)
            {
                UiLoop.Post(() => PublishMessage(message), delay);
                return;
            }
            foreach (var s in _typed.ToArray())
                if (s.Key.IsInstanceOfType(message)) s.Value(message);
        }
    }
}
