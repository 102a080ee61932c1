// Stand-in for Mono.Android's Java bindings (Java.Lang, Java.Lang.Reflect and the Java namespaces
// the app only names): a Java object wraps a .NET value, and Java reflection reaches the static
// fields that a binding marks with [Register].
using System;
using System.Linq;
using System.Reflection;
using Android.Runtime;

namespace Java.Lang
{
    public class Object
    {
        internal readonly object Value;

        public Object() { }

        internal Object(object value) { Value = value; }

        public Class Class => new Class(GetType());

        public static implicit operator Object(string value) => new Object(value);

        public static implicit operator Object(int value) => new Object(value);

        public static explicit operator int(Object value) => (int)value.Value;

        public static explicit operator byte[](Object value) => (byte[])value.Value;

        public static explicit operator Object[](Object value) => (Object[])value.Value;

        public override string ToString() => Value?.ToString() ?? base.ToString();
    }

    public class Class : Object
    {
        readonly Type type;

        internal Class(Type type) { this.type = type; }

        /// <summary>Finds the static field that Java knows by this name; an unknown name throws.</summary>
        public Reflect.Field GetDeclaredField(string name)
        {
            var property = type.GetProperties(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(p => p.GetCustomAttribute<RegisterAttribute>()?.Name == name);
            return property == null ? throw new MissingFieldException(type.Name, name) : new Reflect.Field(property);
        }
    }
}

namespace Java.Lang.Reflect
{
    public class Field : Java.Lang.Object
    {
        readonly PropertyInfo property;

        internal Field(PropertyInfo property) { this.property = property; }

        public bool Accessible { get; set; }

        public void Set(Java.Lang.Object obj, Java.Lang.Object value) => property.SetValue(obj, value);
    }
}

namespace Java.Text
{
    public static class Normalizer { }
}

namespace Java.Util
{
    public class Locale : Java.Lang.Object { }
}
