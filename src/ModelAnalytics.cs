/*
 * Forwards social, purchase, tutorial and custom events to Google Analytics through one
 * GoogleAnalyticsV4 reference, building each hit with the matching builder. Awake keeps one
 * instance alive across scene loads and destroys later copies.
 */
using UnityEngine;

public class ModelAnalytics: MonoBehaviour
{
    private const string nameVK = "VKontakte";
    private const string nameFB = "Facebook";

    private const string nameActionConnect = "Connection";

    private const string nameEventInAppPurchases = "InAppPurchases";
    private const string nameEventTutorial = "Tutorial";

    // Comp.
    public GoogleAnalyticsV4 googleAnalytics;

    public void DebugLog(string message)
    {
    }

    public void Awake()
    {
        DontDestroyOnLoad(this);

        // The count includes this instance, so a second copy arriving with a new scene finds two
        // and destroys its own object, leaving the first in place.
        if (FindObjectsOfType(GetType()).Length > 1)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Only the codes "vk" and "fb" are recognized; any other name sends nothing.
    /// </summary>
    public void SendConnectingSocialNetwork(string name)
    {
        if (name == "vk")
            googleAnalytics.LogSocial(new SocialHitBuilder().SetSocialNetwork(nameVK).SetSocialAction(nameActionConnect));
        else if (name == "fb")
            googleAnalytics.LogSocial(new SocialHitBuilder().SetSocialNetwork(nameFB).SetSocialAction(nameActionConnect));
    }

    public void SendPostingSocialNetwork(string name, string action)
    {
        if (name == "vk")
            googleAnalytics.LogSocial(new SocialHitBuilder().SetSocialNetwork(nameVK).SetSocialAction(action));
        else if (name == "fb")
            googleAnalytics.LogSocial(new SocialHitBuilder().SetSocialNetwork(nameFB).SetSocialAction(action));
    }

    /// <summary>
    /// Logged as a transaction with tax and shipping fixed at 0, so only revenue and currency carry
    /// price data.
    /// </summary>
    public void SendRealPayment(string purchaseId, string purchaseType, double purchasePrice, string purchaseCurrency)
    {
        DebugLog("SendRealPayment Begin");
        googleAnalytics.LogTransaction(new TransactionHitBuilder()
                                .SetTransactionID(purchaseId)
                                .SetAffiliation(purchaseType)
                                .SetRevenue(purchasePrice)
                                .SetTax(0)
                                .SetShipping(0)
                                .SetCurrencyCode(purchaseCurrency));

        DebugLog("SendRealPayment Begin End");
    }

    /// <summary>
    /// The number becomes the event value under the Tutorial category, with name_action as the
    /// action.
    /// </summary>
    public void SendTutorial(int number, string name_action)
    {
        DebugLog("SendTutorial Begin");

        googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory(nameEventTutorial).SetEventAction(name_action)
            .SetEventValue(number));

        DebugLog("SendTutorial End");
    }

    /// <summary>
    /// Uses the caller's event name as the category, param_1 as the action and param_2 as the
    /// label.
    /// </summary>
    public void SendEvent(string name_event, string param_1, string param_2)
    {
        DebugLog("SendEvent Begin");

        googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory(name_event).SetEventAction(param_1)
            .SetEventLabel(param_2));

        DebugLog("Log Event End");
    }
}
