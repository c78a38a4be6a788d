// Stand-in for Unity's exposed references (UnityEngine: PropertyName, IExposedPropertyTable, ExposedReference<T>):
// an asset names a scene object by exposedName and a table (the PlayableDirector) hands the object back.
namespace UnityEngine
{
    /// <summary>A name used as a key; made from a string.</summary>
    public struct PropertyName : System.IEquatable<PropertyName>
    {
        readonly string name;

        public PropertyName(string name) { this.name = name ?? ""; }

        public static implicit operator PropertyName(string name) { return new PropertyName(name); }

        public bool Equals(PropertyName other) { return (name ?? "") == (other.name ?? ""); }
        public override bool Equals(object other) { return other is PropertyName p && Equals(p); }
        public override int GetHashCode() { return (name ?? "").GetHashCode(); }
        public static bool operator ==(PropertyName a, PropertyName b) { return a.Equals(b); }
        public static bool operator !=(PropertyName a, PropertyName b) { return !a.Equals(b); }
        public override string ToString() { return name ?? ""; }
    }

    public interface IExposedPropertyTable
    {
        void SetReferenceValue(PropertyName id, Object value);
        Object GetReferenceValue(PropertyName id, out bool idValid);
    }

    public struct ExposedReference<T> where T : Object
    {
        public PropertyName exposedName;
        public Object defaultValue;

        /// <summary>The table's object for exposedName if it has one, else defaultValue.</summary>
        public T Resolve(IExposedPropertyTable resolver)
        {
            if (resolver != null)
            {
                bool idValid;
                var value = resolver.GetReferenceValue(exposedName, out idValid);
                if (idValid) return value as T;
            }
            return defaultValue as T;
        }
    }
}
