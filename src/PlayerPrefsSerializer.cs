/*
 * Keeps an object in a PlayerPrefs string as JSON that names its type, so Load gives back an
 * object of the type that was saved.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace RaceGames
{
    public static class PlayerPrefsSerializer
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };

        public static void Save(string key, object value)
        {
            PlayerPrefs.SetString(key, JsonConvert.SerializeObject(value, typeof(object), settings));
        }

        public static object Load(string key)
        {
            return JsonConvert.DeserializeObject<object>(PlayerPrefs.GetString(key), settings);
        }
    }
}
