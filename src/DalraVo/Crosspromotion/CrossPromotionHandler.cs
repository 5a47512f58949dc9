/*
 * Requests a cross-promotion ad from a server, loads and caches its image, and reports clicks
 * back. Awake keeps a single instance, builds the shared request and click payloads from the
 * config and device info, then asks for the advertising id. Each session-count change sends a
 * REQUEST whose JSON is AES-encrypted with the secret and wrapped as {"data": ...}. For a FILL
 * reply, the image is loaded from PlayerPrefs or downloaded, stored in the static result and
 * announced to listeners. ShowStorePage then posts a CLICK built from that result and opens the
 * store link.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using DalraVo.Security;
using UnityEngine;
using UnityEngine.Networking;

namespace DalraVo.Crosspromotion
{
    public class CrossPromotionHandler : MonoBehaviour
    {
        /// <summary>
        /// Epoch that GetUTCTimeAsMilliseconds counts from when filling client_ts.
        /// </summary>
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private static CrossPromotionHandler instance;
        private const string SDK_VERSION = "1.0.1";

        public CrossPromotionConfig config;

        private static Dictionary<string, string> headers = new Dictionary<string, string>();
        /// <summary>
        /// Timeout in seconds, given to each UnityWebRequest for both ad requests and clicks.
        /// </summary>
        private static int requestTimeout = 5;

        private string ROOT_URL { get { return config.ROOT_URL; } }
        /// <summary>
        /// Built from the config on each access, e.g. a ROOT_URL of R gives R/api/v1/ad?api_key=,
        /// and the caller appends the key.
        /// </summary>
        private string API_URL { get { return ROOT_URL + "/api/v1"; } }
        private string REQUEST_URL { get { return API_URL + "/ad?api_key="; } }
        private string ACTION_URL { get { return API_URL + "/action?api_key="; } }

        private string API_KEY = string.Empty;
        private string API_SECRET = string.Empty;

        /// <summary>
        /// Null means the advertising-id callback has not come yet. DataFromServer waits until it
        /// is non-null, and the callback turns a null id into an empty string so that the wait can
        /// end.
        /// </summary>
        private static string advertisingId = null;
        /// <summary>
        /// The current ad. It is null while none is loaded or while a request is running, and is
        /// set only once a FILL reply's image has loaded.
        /// </summary>
        private static CrossPromotionResult result;
        /// <summary>
        /// One meta object shared by both actions, so updating it in place changes what both
        /// REQUEST and CLICK send.
        /// </summary>
        private static CrossPromotionActionMeta commonMeta;
        private static CrossPromotionRequestAction requestAction;
        private static CrossPromotionClickAction clickAction;
        private static string runtimePlatform;
        /// <summary>
        /// While true, further clicks are dropped rather than queued.
        /// </summary>
        private bool clickSending;

        public static CrossPromotionHandler Instance
        {
            get { return instance; }
        }
        /// <summary>
        /// Raised with the ad texture once an ad's image is ready; the button subscribes in
        /// OnEnable.
        /// </summary>
        internal delegate void CrossPromotionEvent(Texture2D resultTexture);
        internal static event CrossPromotionEvent OnCrossPromotionSuccess;
        /// <summary>
        /// The result is marked as shown only when someone listens. With no subscriber the ad stays
        /// unshown, and the button picks it up later through IsAdShowed and GetAdTexture.
        /// </summary>
        internal void CrossPromotionSuccess()
        {
            if (OnCrossPromotionSuccess != null && result != null)
            {
                result.showed = true;
                OnCrossPromotionSuccess(result.texture);
            }
        }

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                Destroy(gameObject);
                return;
            }

            // Reset because the field is static and may hold a value from an earlier handler;
            // requests wait until the callback sets it again.
            advertisingId = null;

            headers["Content-Type"] = "application/json";

            runtimePlatform = Application.platform.ToString();

            // Creates commonMeta, which the advertising-id callback below writes into.
            Initialize();

            // This statement should be placed after variable definitions
            // Where it is unsupported the callback never comes, so the requests go out without one.
            if (!Application.RequestAdvertisingIdentifierAsync(HandleAdvertisingIdentifierCallback)) HandleAdvertisingIdentifierCallback(string.Empty, false, string.Empty);
        }

        private void OnEnable()
        {
            Utils.OnSessionCountChanged += Handle_OnSessionCountChanged;
        }

        private void OnDisable()
        {
            Utils.OnSessionCountChanged -= Handle_OnSessionCountChanged;
            // Only the active instance clears the shared result, so a duplicate being destroyed
            // leaves it alone.
            if (instance == this) result = null;
        }

        /// <summary>
        /// Each session-count change starts a fresh ad request, replacing any request still
        /// running.
        /// </summary>
        private void Handle_OnSessionCountChanged()
        {
            RequestAd();
        }

        private void Initialize()
        {
            result = null;

            API_KEY = config.API_KEY;
            API_SECRET = config.API_SECRET;

            // Key and secret must both be exactly 32 characters. The secret's UTF-8 bytes become
            // the 256-bit AES key, which comes to 32 bytes for ASCII text.
            if (string.IsNullOrEmpty(API_KEY) || API_KEY.Length != 32)
            {
                throw new Exception("Crosspromo - Check your api key");
            }

            if (string.IsNullOrEmpty(API_SECRET) || API_SECRET.Length != 32)
            {
                throw new Exception("Crosspromo - Check your api secret");
            }

            // Per-send fields (session, connection, time) start as placeholders and are refreshed
            // by SetValues; the advertising-id callback fills advertising_id.
            commonMeta = new CrossPromotionActionMeta(
                            SystemInfo.deviceUniqueIdentifier
                            , runtimePlatform
                            , string.Empty
                            , Application.identifier
                            , 0
                            , SDK_VERSION
                            , SystemInfo.operatingSystem
                            , SystemInfo.deviceModel
                            , string.Empty
                            , Application.version
                            , config.BUILD
                            , Application.unityVersion
                            , GetUTCTimeAsMilliseconds()
                        );

            // Click payload with empty ids, filled from the loaded result in SendClickRoutine just
            // before each send.
            clickAction = new CrossPromotionClickAction(
                            "CLICK"
                            , commonMeta
                            , new CrossPromotionActionData(
                                    string.Empty
                                    , new CrossPromotionActionStrategy(string.Empty, string.Empty)
                                    , new CrossPromotionActionCampaign(string.Empty, string.Empty))
                        );

            requestAction = new CrossPromotionRequestAction(
                            "REQUEST"
                            , commonMeta
                            , new CrossPromotionActionPlacement("CENTER_LEFT")
                        );
        }

        private void HandleAdvertisingIdentifierCallback(string advertisingID, bool trackingEnabled, string errorMsg)
        {
            advertisingId = advertisingID;

            // A null id from the platform becomes empty, so the null check in DataFromServer stops
            // waiting.
            if (advertisingId == null)
            {
                advertisingId = string.Empty;
            }
            if (CrossTest.instance != null) CrossTest.instance.SetAdvertisementId(advertisingId);

            // Written into the shared meta, so later REQUEST and CLICK payloads carry the id.
            commonMeta.advertising_id = advertisingId;
        }

        private void RequestAd()
        {
            // Clearing the result first makes IsAdLoaded return false while the new request runs.
            result = null;

            // Ends any running request, image load or click routine, so only one request chain
            // runs. clickSending is reset because a click routine stopped midway never clears it.
            StopAllCoroutines();
            clickSending = false;
            StartCoroutine(DataFromServer(requestTimeout, requestAction, REQUEST_URL + API_KEY, API_SECRET));
        }
        // The test panel's REQUEST: its typed values in place of the configured ones, on REQUEST_URL's path at the typed address.
        public void RequestAd(string ip, string bundleId, string os, string adId, int sessionId, string key, string secret)
        {
            // The meta is built per call rather than shared, so DataFromServer's SetValues on
            // commonMeta leaves the typed session id and values untouched.
            CrossPromotionActionMeta meta = new CrossPromotionActionMeta(SystemInfo.deviceUniqueIdentifier, os, adId, bundleId, sessionId, SDK_VERSION, SystemInfo.operatingSystem
                            , SystemInfo.deviceModel, GetConnetionType(), Application.version, config.BUILD, Application.unityVersion, GetUTCTimeAsMilliseconds());

            StopAllCoroutines();
            clickSending = false;
            StartCoroutine(DataFromServer(requestTimeout, new CrossPromotionRequestAction("REQUEST", meta, requestAction.placement), "http://" + ip + REQUEST_URL.Substring(ROOT_URL.Length) + key, secret));
        }
        public bool IsAdLoaded()
        {
            return result != null;
        }
        public bool IsAdShowed()
        {
            if (result != null)
            {
                return result.showed;
            }

            return false;
        }
        /// <summary>
        /// Unlike IsAdShowed, reading the texture marks the ad as shown, so a later OnEnable moves
        /// the button straight to its end position.
        /// </summary>
        public Texture2D GetAdTexture()
        {
            if (result != null)
            {
                result.showed = true;

                return result.texture;
            }

            return null;
        }
        /// <summary>
        /// Waits for the advertising id and for connectivity, refreshes the shared meta and posts
        /// the encrypted action. On a 200 FILL reply it loads the image and publishes the result;
        /// failures are logged and leave the result null.
        /// </summary>
        private IEnumerator DataFromServer(int timeOut, CrossPromotionRequestAction action, string url, string secret)
        {
            if (advertisingId == null)
            {
                // Requests started before the advertising-id callback wait here, so each REQUEST
                // carries an id or an empty string.
                yield return new WaitUntil(() => advertisingId != null);
            }

            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                // When offline the coroutine waits for any reachability instead of failing; the
                // timeout applies only once the request is sent.
                yield return new WaitUntil(() => Application.internetReachability != NetworkReachability.NotReachable);
            }

            result = null;
            // Refreshes commonMeta only. An action built by the test overload carries its own meta
            // and is sent as typed.
            commonMeta.SetValues(
                            Utils.instance.SessionCount
                            , GetConnetionType()
                            , GetUTCTimeAsMilliseconds()
                        );

            // Pretty-printed JSON of the action, shown on the test panel before encryption.
            string data = JsonUtility.ToJson(action, true);
            if (CrossTest.instance != null) CrossTest.instance.AddRequest(data);
            // The body is {"data":"<base64>"}. Base64 contains no quotes or backslashes, so plain
            // concatenation keeps the JSON valid.
            string dataString = "{\"data\":\"" + DalraVoSecurity.EncryptStringAES(data, secret) + "\"}";
            byte[] dataBytes = Encoding.UTF8.GetBytes(dataString);

            UnityWebRequest request = new UnityWebRequest(url, "POST");
            request.uploadHandler = new UploadHandlerRaw(dataBytes);
            request.downloadHandler = new DownloadHandlerBuffer();
            request.SetRequestHeader("Content-Type", "application/json");

            request.timeout = timeOut;

            yield return request.Send();
            if (CrossTest.instance != null) CrossTest.instance.AddResponse(request.responseCode.ToString(), request.downloadHandler.text);

            // Only a 200 can yield an ad. Its body is again {"data": base64}, decrypted with the
            // same secret, and the status inside must be FILL.
            if (request.responseCode == 200)
            {
                bool isFill = false;
                CrossPromotionResponse response = null;
                string decryptedData = string.Empty;

                try
                {
                    Data responseObj = JsonUtility.FromJson<Data>(request.downloadHandler.text);
                    decryptedData = DalraVoSecurity.DecryptStringAES(responseObj.data, secret);

                    response = JsonUtility.FromJson<CrossPromotionResponse>(decryptedData);
                    // A reply without a status throws here after response is set, so it ends in
                    // the non-FILL branch with result null.
                    isFill = response.status.Equals("FILL");
                }
                catch (Exception e)
                {
                    Debug.Log(string.Format("cross - response parse error : {0}", e.Message));
                    if (CrossTest.instance != null) CrossTest.instance.AddResponseParseError(request.responseCode.ToString(), e.Message);
                }

                if (response != null)
                {
                    if (isFill)
                    {
                        CrossPromotionFillResponse fillResponse = null;
                        try
                        {
                            // The same decrypted text is parsed again as the fuller fill type to
                            // read its project, campaign and strategy.
                            fillResponse = JsonUtility.FromJson<CrossPromotionFillResponse>(decryptedData);
                        }
                        catch (Exception e)
                        {
                            Debug.Log(string.Format("cross success - response parse error : {0}", e.Message));
                        }

                        if (fillResponse != null)
                        {
                            // Waits for the image so that the rest of this coroutine runs after
                            // the result is published; a null texture leaves result null.
                            yield return StartCoroutine(
                                            DownloadImageOrLoadFromCache(
                                                fillResponse.campaign.image_url
                                                , fillResponse.campaign.id
                                                , fillResponse.campaign.version
                                                , (texture) =>
                                                {
                                                    if (texture != null)
                                                    {
                                                        result = new CrossPromotionResult(fillResponse, texture, false);
                                                        CrossPromotionSuccess();
                                                    }
                                                }
                                            )
                                        );
                        }
                    }
                    else
                    {
                        result = null;
                    }
                }
            }
            else if (request.responseCode >= 400)
            {
                try
                {
                    CrossPromotionErrorResponse error = JsonUtility.FromJson<CrossPromotionErrorResponse>(request.downloadHandler.text);
                }
                catch (Exception e)
                {
                    Debug.Log(string.Format("cross error - response parse error : {0}", e.Message));
                }
            }
            else
            {
                // Any other code, such as a 3xx or one below 200, is logged with the body, or with
                // the request's error text when the body is empty.
                Debug.Log(string.Format("unknown response -> code : {0} - text : {1}", request.responseCode, string.IsNullOrEmpty(request.downloadHandler.text) ? request.error : request.downloadHandler.text));
            }
            request.Dispose();
        }

        /// <summary>
        /// The cache key joins campaign id, image file name without extension and campaign version.
        /// For example, c1, .../icon.png and 3 give c1-icon-3, so a new version forces a fresh
        /// download.
        /// </summary>
        private IEnumerator DownloadImageOrLoadFromCache(string url, string campaingId, string campaignVersion, Action<Texture2D> callback)
        {
            Texture2D texture = new Texture2D(2, 2);
            string filename = string.Format("{0}-{1}-{2}", campaingId, Path.GetFileNameWithoutExtension(url), campaignVersion);

            if (PlayerPrefs.HasKey(filename))
            {
                // Cached images are kept as base64 PNG text in PlayerPrefs; LoadImage resizes the
                // 2x2 texture to the decoded image.
                texture.LoadImage(Convert.FromBase64String(PlayerPrefs.GetString(filename)));

                while (texture == null)
                {
                    yield return 0;
                }

                callback(texture);
            }
            else
            {
                // Not needed here: the download brings a texture of its own.
                Destroy(texture);
                WWW www = new WWW(url);
                yield return www;

                if (string.IsNullOrEmpty(www.error) && www.texture != null)
                {
                    texture = www.texture;
                    // Re-encodes to PNG before caching, whatever format was downloaded.
                    PlayerPrefs.SetString(filename, Convert.ToBase64String(texture.EncodeToPNG()));
                    callback(texture);
                }
                else
                {
                    Debug.Log(www.error);
                    // A failed download reports null, which leaves no ad loaded.
                    callback(null);
                }
                www.Dispose();
            }
        }

        public void ShowStorePage()
        {
            if (result != null)
            {
                // Does nothing without a loaded ad; the ad's store URL is opened after the click
                // is posted.
                StartCoroutine(SendClickRoutine(result.response.project.store_url, requestTimeout));
            }
        }
        private IEnumerator SendClickRoutine(string url, int timeOut)
        {
            if (!clickSending)
            {
                clickSending = true;

                bool errorOccured = false;
                // Copies the loaded ad's request, campaign and strategy ids into the shared click
                // payload. If any of this throws, nothing is posted and no page opens.
                try
                {
                    commonMeta.SetValues(
                                Utils.instance.SessionCount
                                , GetConnetionType()
                                , GetUTCTimeAsMilliseconds()
                            );

                    clickAction.data.req_id = result.response.req_id;
                    clickAction.data.campaign.SetData(result.response.campaign.id, result.response.campaign.version);
                    clickAction.data.strategy.SetData(result.response.strategy.id, result.response.strategy.version);

                    errorOccured = false;
                }
                catch (Exception e)
                {
                    errorOccured = true;
                    Debug.Log("crosspromo onClick error : " + e.Message);
                }

                if (!errorOccured)
                {
                    string data = JsonUtility.ToJson(clickAction, true);
                    string dataString = "{\"data\":\"" + DalraVoSecurity.EncryptStringAES(data, API_SECRET) + "\"}";
                    byte[] dataBytes = Encoding.UTF8.GetBytes(dataString);

                    // Clicks always go to the configured server with the configured key and
                    // secret, even after a test-panel request.
                    UnityWebRequest request = new UnityWebRequest(ACTION_URL + API_KEY, "POST");
                    request.uploadHandler = new UploadHandlerRaw(dataBytes);
                    request.downloadHandler = new DownloadHandlerBuffer();
                    request.SetRequestHeader("Content-Type", "application/json");

                    request.timeout = timeOut;

                    yield return request.Send();

                    // The reply is only decrypted and parsed; failures are logged and do not stop
                    // the store page from opening.
                    if (request.responseCode == 200)
                    {
                        try
                        {
                            Data responseObj = JsonUtility.FromJson<Data>(request.downloadHandler.text);
                            string decryptedData = DalraVoSecurity.DecryptStringAES(responseObj.data, API_SECRET);
                            CrossPromotionResponse response = JsonUtility.FromJson<CrossPromotionResponse>(decryptedData);
                        }
                        catch (Exception e)
                        {
                            Debug.Log(string.Format("crosspromo click error : {0}", e.Message));
                        }
                    }

                    // Opens after the post completes, whatever its status, as long as the fill
                    // response had a store URL.
                    if (url != null)
                    {
                        Application.OpenURL(url);
                    }
                    request.Dispose();
                }

                // Also reached on the error path, so a failed click does not block later ones.
                clickSending = false;
            }
        }

        /// <summary>
        /// Maps reachability to the connection_type string sent in the meta; unknown values count
        /// as none.
        /// </summary>
        private string GetConnetionType()
        {
            switch (Application.internetReachability)
            {
                case NetworkReachability.ReachableViaCarrierDataNetwork:
                    return "carrier";
                case NetworkReachability.ReachableViaLocalAreaNetwork:
                    return "wifi";
                case NetworkReachability.NotReachable:
                default:
                    return "none";
            }
        }

        private long GetUTCTimeAsMilliseconds()
        {
            // Milliseconds since the Unix epoch in UTC, e.g. one second past the epoch gives 1000.
            return (long)(DateTime.Now.ToUniversalTime() - UnixEpoch).TotalMilliseconds;
        }
    }

    /// <summary>
    /// Pairs the fill response with its loaded texture. showed starts false and is set once a
    /// listener or GetAdTexture displays the ad.
    /// </summary>
    [Serializable]
    internal class CrossPromotionResult
    {
        public Texture2D texture;
        public CrossPromotionFillResponse response;
        public bool showed;

        public CrossPromotionResult(CrossPromotionFillResponse response, Texture2D texture, bool showed)
        {
            this.response = response;
            this.texture = texture;
            this.showed = showed;
        }
    }

    /// <summary>
    /// Base of both payloads serialized by JsonUtility. Field names are the JSON keys the server
    /// receives, so renaming one changes the wire format.
    /// </summary>
    [Serializable]
    internal class CrossPromotionAction
    {
        public string type;
        public CrossPromotionActionMeta meta;

        public CrossPromotionAction(string type, CrossPromotionActionMeta meta)
        {
            this.type = type;
            this.meta = meta;
        }
    }

    [Serializable]
    internal class CrossPromotionRequestAction : CrossPromotionAction
    {
        public CrossPromotionActionPlacement placement;

        public CrossPromotionRequestAction(string type, CrossPromotionActionMeta meta, CrossPromotionActionPlacement placement) : base(type, meta)
        {
            this.placement = placement;
        }
    }
    [Serializable]
    internal class CrossPromotionClickAction : CrossPromotionAction
    {
        public CrossPromotionActionData data;

        public CrossPromotionClickAction(string type, CrossPromotionActionMeta meta, CrossPromotionActionData data) : base(type, meta)
        {
            this.data = data;
        }
    }

    /// <summary>
    /// Device and app details sent with every action; session_id, connection_type and client_ts are
    /// the per-send fields refreshed through SetValues.
    /// </summary>
    [Serializable]
    internal class CrossPromotionActionMeta
    {
        public string udid;
        public string platform;
        public string advertising_id;
        public string bundle_id;
        public int session_id;
        public string sdk_version;
        public string os_version;
        public string device;
        public string connection_type;
        public string app_version;
        public int app_build;
        public string engine_version;
        public long client_ts;

        public CrossPromotionActionMeta(string udid, string platform, string advertising_id, string bundle_id, int session_id, string sdk_version, string os_version, string device, string connection_type, string app_version, int app_build, string engine_version, long client_ts)
        {
            this.udid = udid;
            this.platform = platform;
            this.advertising_id = advertising_id;
            this.bundle_id = bundle_id;
            this.session_id = session_id;
            this.sdk_version = sdk_version;
            this.os_version = os_version;
            this.device = device;
            this.connection_type = connection_type;
            this.app_version = app_version;
            this.app_build = app_build;
            this.engine_version = engine_version;
            this.client_ts = client_ts;
        }

        public void SetValues(int session_id, string connection_type, long client_ts)
        {
            this.session_id = session_id;
            this.connection_type = connection_type;
            this.client_ts = client_ts;
        }
    }

    /// <summary>
    /// Identifies which ad was clicked, copied from the fill response before each click.
    /// </summary>
    [Serializable]
    internal class CrossPromotionActionData
    {
        public string req_id;
        public CrossPromotionActionStrategy strategy;
        public CrossPromotionActionCampaign campaign;

        public CrossPromotionActionData(string req_id, CrossPromotionActionStrategy strategy, CrossPromotionActionCampaign campaign)
        {
            this.req_id = req_id;
            this.strategy = strategy;
            this.campaign = campaign;
        }
    }

    [Serializable]
    internal class CrossPromotionActionStrategy
    {
        public string id;
        public string version;

        public CrossPromotionActionStrategy(string id, string version)
        {
            this.id = id;
            this.version = version;
        }

        public void SetData(string id, string version)
        {
            this.id = id;
            this.version = version;
        }
    }
    [Serializable]
    internal class CrossPromotionActionCampaign
    {
        public string id;
        public string version;

        public CrossPromotionActionCampaign(string id, string version)
        {
            this.id = id;
            this.version = version;
        }

        public void SetData(string id, string version)
        {
            this.id = id;
            this.version = version;
        }
    }
    /// <summary>
    /// Screen position sent with requests; the handler uses CENTER_LEFT.
    /// </summary>
    [Serializable]
    internal class CrossPromotionActionPlacement
    {
        public string placement_type;

        public CrossPromotionActionPlacement(string placement_type)
        {
            this.placement_type = placement_type;
        }
    }

    /// <summary>
    /// Decrypted reply. A status of FILL means an ad is offered, and the same JSON is then read
    /// again as the fill type.
    /// </summary>
    [Serializable]
    internal class CrossPromotionResponse
    {
        public string status;
        public string req_id;
    }
    [Serializable]
    internal class CrossPromotionFillResponse : CrossPromotionResponse
    {
        public CrossPromotionResponseProject project;
        public CrossPromotionResponseCampaign campaign;
        public CrossPromotionResponseStrategy strategy;
    }
    /// <summary>
    /// Shape tried for replies with a code of 400 or above, parsed from the raw body without
    /// decryption.
    /// </summary>
    [Serializable]
    internal class CrossPromotionErrorResponse : CrossPromotionResponse
    {
        public string code;
        public string message;
    }
    [Serializable]
    internal class CrossPromotionResponseProject
    {
        public string store_url;
        public string bundle_id;
    }
    [Serializable]
    internal class CrossPromotionResponseCampaign
    {
        public string id;
        public string version;
        public string image_url;
    }
    [Serializable]
    internal class CrossPromotionResponseStrategy
    {
        public string id;
        public string version;
    }
}
