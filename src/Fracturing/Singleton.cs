/*
 * Keeps one T per closed generic type, built eagerly by a factory W in the static constructor.
 */
namespace Fracturing
{
    public class Singleton<T, W> where W : Factory<T>, new()
    {
        private static T m_instance;
        private static Factory<T> m_factory;

        static Singleton()
        {
            m_factory = new W();
            Create();
        }

        private static void Create()
        {
            m_instance = m_factory.Create();
        }

        public static T GetInstance()
        {
            // Rebuilds when null; for a non-nullable value type T this is never true.
            if (m_instance == null)
            {
                Create();
            }

            return m_instance;
        }
    }
}
