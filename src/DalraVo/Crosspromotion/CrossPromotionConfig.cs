/*
 * Project asset holding the build number, API key, secret and server root address that the handler
 * reads.
 */
using UnityEngine;

namespace DalraVo.Crosspromotion
{
    public class CrossPromotionConfig : ScriptableObject
    {
        public int BUILD;
        public string API_KEY = string.Empty;
        public string API_SECRET = string.Empty;
        public string ROOT_URL = "https://cross.promo-api.example";
    }
}
