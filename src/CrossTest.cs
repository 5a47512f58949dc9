/*
 * Test panel that sends an ad request built from its typed fields through the handler's test
 * overload. It also shows the request and response text that the handler writes back through the
 * static instance.
 */
using DalraVo.Crosspromotion;
using UnityEngine;
using UnityEngine.UI;

public class CrossTest : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake. The handler checks it for null before writing into this panel, so
    /// the panel is optional.
    /// </summary>
    public static CrossTest instance;

    public InputField IPInput;
    public InputField BundleIdInput;
    public InputField OSInput;
    public InputField AdvertisementIdInput;
    public InputField SessionIdInput;
    public InputField KeyInput;
    public InputField SecretInput;
    public Button SendButton;
    public Text ResultText;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {
        SendButton.onClick.AddListener(() =>
        {
            // An empty or non-numeric session field leaves sessionId at 0 rather than blocking the
            // request.
            int.TryParse(SessionIdInput.text, out int sessionId);
            CrossPromotionHandler.Instance.RequestAd(IPInput.text, BundleIdInput.text, OSInput.text, AdvertisementIdInput.text, sessionId, KeyInput.text, SecretInput.text);
        });
    }

    public void AddRequest(string request)
    {
        // Clearing first means each send shows only its latest request and whatever response text
        // follows it.
        ResultText.text = string.Empty;
        ResultText.text += string.Format("\nREQUEST\n{0}\n", request);
    }
    public void AddResponse(string statusCode, string result)
    {
        ResultText.text += string.Format("\nRESPONSE\ncode : {0}\n{1}\n", statusCode, result);
    }
    public void AddResponseParseError(string statusCode, string error)
    {
        ResultText.text += string.Format("\nRESPONSE PARSE ERROR\ncode : {0}\nerror : {1}\n", statusCode, error);
    }
    public void SetAdvertisementId(string adId)
    {
        AdvertisementIdInput.text = adId;
    }
}
