/*
 * Wraps one bool in PersistentValue, passing DataManager.GetBool and SetBool as its read and write
 * functions. It then registers the key with DataManager and loads the stored value.
 */
using Trollpants.CloudOnce.Internal;
namespace Trollpants.CloudOnce.CloudPrefs
{
    public sealed class CloudBool : PersistentValue<bool>
    {
        public CloudBool(string key, bool value, bool defaultValue, PersistenceType persistenceType)
            : base(key, value, defaultValue, persistenceType, DataManager.GetBool, DataManager.SetBool)
        {
            // The base constructor has already run. Registration comes before Load, so Load reads
            // a key that DataManager has been told about.
            DataManager.InitializeBool(key, value, defaultValue, persistenceType);
            Load();
        }

        /// <summary>
        /// The given value is also used as the default.
        /// </summary>
        public CloudBool(string key, bool value, PersistenceType persistenceType)
            : base(key, value, value, persistenceType, DataManager.GetBool, DataManager.SetBool)
        {
            DataManager.InitializeBool(key, value, value, persistenceType);
            Load();
        }

        /// <summary>
        /// Both the value and the default are false.
        /// </summary>
        public CloudBool(string key, PersistenceType persistenceType)
            : base(key, false, false, persistenceType, DataManager.GetBool, DataManager.SetBool)
        {
            DataManager.InitializeBool(key, false, false, persistenceType);
            Load();
        }
    }
}
