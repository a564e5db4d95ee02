/*
 * Each constructor hands DataManager's currency read and write functions to PersistantCurrency,
 * along with a default and a flag for negative balances, then registers the key and loads it.
 */
using Trollpants.CloudOnce.Internal;

namespace Trollpants.CloudOnce.CloudPrefs
{
    public sealed class CloudCurrencyFloat : PersistantCurrency
    {
        /// <summary>
        /// Starts at 0 and disallows negatives.
        /// </summary>
        public CloudCurrencyFloat(string key)
            : base(key, 0.0f, false, DataManager.GetCurrencyValues, DataManager.SetCurrencyValues)
        {
            DataManager.InitializeCurrency(key);
            Load();
        }

        public CloudCurrencyFloat(string key, float defaultValue) : base(key, defaultValue, false, DataManager.GetCurrencyValues, DataManager.SetCurrencyValues)
        {
            DataManager.InitializeCurrency(key);
            Load();
        }

        /// <summary>
        /// CloudCurrencyFloat("k", 5f) binds to the float overload above, while
        /// CloudCurrencyFloat("k", true) lands here with a default of 0.
        /// </summary>
        public CloudCurrencyFloat(string key, bool allowNegative, float defaultValue = 0.0f) : base(key, defaultValue, allowNegative, DataManager.GetCurrencyValues, DataManager.SetCurrencyValues)
        {
            DataManager.InitializeCurrency(key);
            Load();
        }
    }
}
