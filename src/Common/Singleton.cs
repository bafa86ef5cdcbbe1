namespace Common {
    /// <summary>
    /// Creates one instance lazily with new T() on first read. Setting null makes the next read
    /// create a fresh one.
    /// </summary>
    public class Singleton<T> where T: new() {
        public static T g_instance;

        /// <summary>
        /// static method to get instance
        /// </summary>
        public static T Instance {
            get {
                if (g_instance == null) {
                    g_instance = default(T) != null ? default(T) : new T();
                }
                return g_instance;
            }
            set {
                g_instance = value;
            }
        }
    }

    /// <summary>
    /// Class for value semantic singleton.
    /// </summary>
    public class Box<T> {
        public T Value { get; set; }
    }
}
