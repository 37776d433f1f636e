/*
 * Generic base for singletons whose content is one JSON object: CreateInstance fetches the
 * subclass singleton and hands it the text, Load deserializes that text into item with
 * Newtonsoft.Json, keeps the raw text and then calls the Convert hook.
 */
using Newtonsoft.Json;

namespace Sentai
{
    public class JsonData<TSingleton, TJson> where TSingleton : JsonData<TSingleton, TJson>
                                             where TJson : new()
    {
        static TSingleton instance;
        /// <summary>
        /// Starts as a default TJson so Item is not null before any Load.
        /// </summary>
        protected TJson item = new TJson ();
        private string serializedJson = null;

        public static TSingleton Instance
        {
            get{ return instance; }
        }

        public TJson Item
        {
            get { return item; }
        }

        /// <summary>
        /// Override to build derived data; it runs after item has been replaced by each successful
        /// Load.
        /// </summary>
        protected virtual void Convert()
        {
        }

        public static void CreateInstance(string json)
        {
            // Instance stays null when the singleton lookup returns null, and nothing is loaded.
            if ((instance = Singleton<TSingleton>.Instance) != null)
            {
                instance.Load(json);
            }
        }

        public void Load(string jsonText)
        {
            // Null or empty text leaves the previous item in place and skips Convert.
            if (!string.IsNullOrEmpty(jsonText))
            {
                this.item = JsonConvert.DeserializeObject<TJson>(jsonText);
                this.serializedJson = jsonText;
                this.Convert();
            }
        }
    }
}
