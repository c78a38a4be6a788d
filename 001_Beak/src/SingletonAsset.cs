/*
 * Gives each ScriptableObject subtype T one shared instance in a static field, which is separate
 * for every closed generic type. The first instance whose OnEnable runs, or a call to SetInstance,
 * fills it; Instance and Exists read it through a lookup chain that ends by returning that same
 * field.
 */
using UnityEngine;

namespace Beak
{
    public abstract class SingletonAsset : ScriptableObject
    {
        protected SingletonAsset() { }
    }

    public abstract class SingletonAsset<T> : SingletonAsset
        where T : ScriptableObject
    {
        /// <summary>
        /// The <see cref="SingletonAsset{T}"/>'s reference object
        /// </summary>
        public static T Instance => Get();

        private void OnEnable()
        {
            ScriptableObject rhs = this;
            // Only the first enabled instance is kept, and the cast throws if this object is not a
            // T.
            if (m_instance == null)
            {
                m_instance = (T)rhs;
            }
        }

        public static bool Exists => LoadInstanceOfSingletonAsset() != null;

        protected static T m_instance;

        private static T Get()
        {
            if (m_instance == null)
            {
                // The refresh chain returns m_instance itself, so a field that is still empty
                // stays null.
                UpdateInstance();
            }
            return m_instance;
        }

        protected static void UpdateInstance()
        {
            m_instance = GetOrCreateInstanceOfSingletonAsset();
        }

        public static void SetInstance(T newInstance)
        {
            m_instance = newInstance;
        }

        private static T LoadInstanceOfSingletonAsset()
        {
            return GetInstanceRuntime();
        }

        private static T GetInstanceRuntime()
        {
            return m_instance;
        }

        private static T GetOrCreateInstanceOfSingletonAsset()
        {
            return LoadInstanceOfSingletonAsset();
        }

        private static string GetPath()
        {
            return string.Empty;
        }

        private static T CreateSingletonAsset(string path)
        {
            // An empty path gets a default under Assets named after T.
            if (path == string.Empty)
            {
                path = "Assets/" + typeof(T).Name;
            }
            var inst = CreateInstance(typeof(T));
            return (T)inst;
        }

        protected SingletonAsset() { }
    }
}
