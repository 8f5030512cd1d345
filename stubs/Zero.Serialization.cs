// Stand-in for the Zero engine's serializer (Zero.Core.Serialization): it keeps each message schema under its
// id and type, with its fields by tag.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Zero.Core.Serialization
{
    public class Schema
    {
        public int Id { get; internal set; }
        public Type Type { get; internal set; }
        public SortedDictionary<int, string> Fields { get; } = new SortedDictionary<int, string>();
    }

    public class SchemaBuilder<T>
    {
        readonly Schema _schema = new Schema { Type = typeof(T) };

        public SchemaBuilder<T> Id(int id)
        {
            _schema.Id = id;
            return this;
        }

        /// <summary>Puts the property that the expression reads at the tag.</summary>
        public SchemaBuilder<T> Add(Expression<Func<T, object>> field, int tag, bool required)
        {
            Expression body = field.Body;
            while (body is UnaryExpression unary)
                body = unary.Operand;
            _schema.Fields[tag] = ((MemberExpression)body).Member.Name;
            return this;
        }

        public object Done()
        {
            return _schema;
        }
    }

    public class CompactSerializer
    {
        readonly Dictionary<int, Schema> _byId = new Dictionary<int, Schema>();
        readonly Dictionary<Type, Schema> _byType = new Dictionary<Type, Schema>();

        public void Add(object schema)
        {
            var s = (Schema)schema;
            _byId[s.Id] = s;
            _byType[s.Type] = s;
        }

        public Schema Get(int id) => _byId.TryGetValue(id, out var s) ? s : null;

        public Schema Get(Type type) => _byType.TryGetValue(type, out var s) ? s : null;
    }
}

namespace Zero.Core
{
    /// <summary>Marks a property that is not part of a message's payload.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IgnoreAttribute : Attribute
    {
    }
}

namespace Zero.Core.Entities { }
namespace Zero.Core.Impl { }
namespace Zero.Debugging { }
namespace Zero.Sockets.Tcp { }
