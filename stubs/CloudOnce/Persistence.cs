// Stand-in for CloudOnce's cloud prefs runtime (Trollpants CloudOnce plug-in, absent here): values kept in PlayerPrefs, no cloud.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Trollpants.CloudOnce.CloudPrefs
{
    public enum PersistenceType
    {
        Latest,
        Highest,
        Lowest
    }
}

namespace Trollpants.CloudOnce.Internal
{
    using Trollpants.CloudOnce.CloudPrefs;

    public interface IPersistent
    {
        void Load();
    }

    public abstract class PersistentValue<T> : IPersistent
    {
        public delegate T ValueLoaderDelegate(string key);
        public delegate void ValueSetterDelegate(string key, T value);

        readonly string key;
        readonly ValueLoaderDelegate loader;
        T value;

        /// <summary>
        /// defaultValue, type and valueSetter are ignored here, so nothing is saved and no conflict
        /// rule is applied; in CloudOnce the setter stores the value and the persistence type
        /// decides whether the local or the cloud value wins.
        /// </summary>
        protected PersistentValue(string key, T value, T defaultValue, PersistenceType type, ValueLoaderDelegate valueLoader, ValueSetterDelegate valueSetter)
        {
            this.key = key;
            this.value = value;
            loader = valueLoader;
        }

        public void Load()
        {
            value = loader(key);
        }
    }

    public class CurrencyValue
    {
        public CurrencyValue(float additions = 0f, float subtractions = 0f)
        {
            Additions = additions;
            Subtractions = subtractions;
        }

        public float Additions { get; set; }
        public float Subtractions { get; set; }
    }

    public class PersistantCurrency : IPersistent
    {
        public delegate Dictionary<string, CurrencyValue> ValueLoaderDelegate(string key);
        public delegate void ValueSetterDelegate(string key, Dictionary<string, CurrencyValue> currencyValues);

        readonly string key;
        readonly float defaultValue;
        readonly ValueLoaderDelegate loader;
        float value;

        public PersistantCurrency(string key, float defaultValue, bool allowNegative, ValueLoaderDelegate valueLoader, ValueSetterDelegate valueSetter)
        {
            this.key = key;
            this.defaultValue = defaultValue;
            value = defaultValue;
            loader = valueLoader;
        }

        public void Load()
        {
            value = defaultValue;
            foreach (CurrencyValue device in loader(key).Values)
            {
                value += device.Additions + device.Subtractions;
            }
        }
    }

    public static class DataManager
    {
        const string prefix = "CloudOnce.";

        public static void InitializeBool(string key, bool value, bool defaultValue, PersistenceType persistenceType)
        {
            if (!PlayerPrefs.HasKey(prefix + key))
            {
                SetBool(key, value);
            }
        }

        public static bool GetBool(string key)
        {
            return PlayerPrefs.GetInt(prefix + key) != 0;
        }

        public static void SetBool(string key, bool value)
        {
            PlayerPrefs.SetInt(prefix + key, value ? 1 : 0);
        }

        public static void InitializeCurrency(string key)
        {
            if (!PlayerPrefs.HasKey(prefix + key))
            {
                SetCurrencyValues(key, new Dictionary<string, CurrencyValue>());
            }
        }

        public static Dictionary<string, CurrencyValue> GetCurrencyValues(string key)
        {
            var values = new Dictionary<string, CurrencyValue>();
            foreach (string entry in PlayerPrefs.GetString(prefix + key).Split(';'))
            {
                string[] parts = entry.Split(':');
                if (parts.Length == 3)
                {
                    values[parts[0]] = new CurrencyValue(float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture));
                }
            }
            return values;
        }

        public static void SetCurrencyValues(string key, Dictionary<string, CurrencyValue> currencyValues)
        {
            var entries = new List<string>();
            foreach (var pair in currencyValues)
            {
                entries.Add(pair.Key + ":" + pair.Value.Additions.ToString("R", CultureInfo.InvariantCulture) + ":" + pair.Value.Subtractions.ToString("R", CultureInfo.InvariantCulture));
            }
            PlayerPrefs.SetString(prefix + key, string.Join(";", entries));
        }
    }
}
